/*
 * Exposes a serialized display name that subclasses may override.
 */
using UnityEngine;

public class InteractableName : MonoBehaviour {

    [SerializeField]
    protected string _name;

    public virtual string Name {
        get { return _name; }
    }
}
