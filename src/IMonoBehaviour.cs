/*
 * Exposes transform and gameObject, so any MonoBehaviour implementer already satisfies it.
 */
using UnityEngine;

public interface IMonoBehaviour
{
    Transform transform {get;}
    GameObject gameObject { get; }
}
