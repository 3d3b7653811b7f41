/*
 * Each time a snapshot game event fires, spawns a snapshot-effect prefab under a parent and starts
 * its animation with the event's data. It listens only while enabled.
 */
using UnityEngine;

public class InstantiateShowSnapshotEffect : MonoBehaviour
{
    [SerializeField]
    [Header("Event")]
    private GameEventSnapshot _onInstantiate;

    [SerializeField]
    [Header("Prefab Instantiation")]
    private ShowSnapshotEffect _prefab;

    [SerializeField]
    private Transform _parent;

    [SerializeField]
    private bool _localPositionZero;

    private void OnEnable()
    {
        _onInstantiate.AddAction(this, DoInstantiate);
    }

    private void OnDisable()
    {
        _onInstantiate.RemoveAction(this, DoInstantiate);
    }

    private void DoInstantiate(Object sender, SnapshotData data)
    {
        // Instantiate places the copy at the world origin, not at the parent, so a parent at (5,
        // 0, 0) gives a local position of (-5, 0, 0) unless _localPositionZero resets it.
        var instance = GameObject.Instantiate(_prefab, Vector3.zero, Quaternion.identity, _parent);

        if (_localPositionZero)
        {
            instance.transform.SetLocalPositionZero();
        }

        instance.DoAnimation(data);
    }
}
