/*
 * Each frame, picks the nearest child of _objectGroup that lies in front of this object and within
 * the distance band, and assigns it as HumanoidLookAt.Target. When none qualifies it assigns null,
 * which makes the look-at weight fade out.
 */
using UnityEngine;

public class HumanoidLookAtStuff : MonoBehaviour
{
    [SerializeField] private HumanoidLookAt _lookAt;
    [SerializeField] private Transform _objectGroup;
    private Transform[] _objectsToLookAt;
    [SerializeField] private float _minDistance = 0.5f;
    [SerializeField] private float _maxDistance = 3;

    private void Awake()
    {
        // GetComponentsInChildren also returns _objectGroup's own transform, so the group root is
        // a candidate too.
        _objectsToLookAt = _objectGroup.GetComponentsInChildren<Transform>();
    }

    private void Update()
    {
        _lookAt.Target = GetNearestLookAtTarget();
    }

    private Transform GetNearestLookAtTarget()
    {
        //Closest canidate
        Transform closest = null;

        //Cached distance to reduce calculating distance more than once
        Vector3 pos = transform.position;

        //Init closest distance to be infinity for safety
        float closest_distance = (closest) ? Vector3.Distance(pos, closest.position) : Mathf.Infinity;

        for (int i = 0; i < _objectsToLookAt.Length; i++)
        {
            Transform target = _objectsToLookAt[i];

            //If target is in wrong direction ignore
            if (Vector3.Dot((target.position - transform.position).normalized, transform.forward) < 0.0f)
            {
                // A negative dot product means the object is more than 90° away from forward, so
                // it is skipped.
                continue;
            }

            //Get distance
            float dist = Vector3.Distance(pos, target.position);

            //Check if target is closer than the current closest to us
            if (dist < _maxDistance && dist < closest_distance && dist > _minDistance)
            {
                // Both bounds are strict. With min 0.5 and max 3, distances of 0.4 and 3 are
                // rejected and 2 is accepted.
                closest_distance = dist;
                closest = target;
            }
        }
        return closest;
    }
}
