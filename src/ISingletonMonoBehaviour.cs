using UnityEngine;

//this is used to identify singleton Objects in the Entity Registry
internal interface ISingletonMonoBehaviour
{
    bool isSingletonObject { get; }
}
