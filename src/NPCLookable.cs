/*
 * Marks an object as something NPCs can look at, with a priority, radius and availability flag. On
 * Start it moves the object to the lookable layer and adds a trigger sphere of the configured
 * radius, so radius changes after Start do not resize it.
 */
using UnityEngine;

public class NPCLookable : MonoBehaviour
{
    [SerializeField]
    private int _prio;

    [SerializeField]
    private float _radius = 5f;

    [SerializeField]
    private bool _available = true;

    public int Prio
    {
        get
        {
            return _prio;
        }
    }

    public float Radius
    {
        get
        {
            return _radius;
        }
    }

    public bool Available
    {
        get
        {
            return _available;
        }
    }

    private void Start()
    {
        gameObject.layer = MonoSingleton<DataManager>.Instance.LookableLayerIndex;
        SphereCollider sphereCollider = gameObject.AddComponent<SphereCollider>();
        sphereCollider.isTrigger = true;
        sphereCollider.radius = _radius;
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = new Color(1f, 0f, 1f, 0.75f);
        Gizmos.DrawWireSphere(transform.position, 0.3f);
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = new Color(1f, 0f, 1f, 0.75f);
        Gizmos.DrawWireSphere(transform.position, _radius);
    }
}
