/*
 * Base for island activities that NPCs walk to and attach to. It tracks a three-state phase, the
 * list of connected NPCs, and the attachment points reserved for NPCs when they ask for an entry
 * point. DoAddNPC resolves a reservation, attaches the NPC through the ActivityAttachment rules,
 * evicts other NPCs holding the same point, then calls the overridable UpdateBehaviour.
 * Disconnects go back through NPCHasDisconnected. Update ends a Running activity after its
 * configured duration and shows an attract effect only while the camera is far away.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using Temple;
using Temple.Extensions;
using UnityEngine;

public class IslandActivity : MonoBehaviour
{ 
    [SerializeField]
    private IslandActivitySettings _settings;

    [SerializeField]
    private Transform _leavingPoint;
    
    [SerializeField]
    protected ActivityAttachment _attachmentRules;

    [SerializeField]
    protected Phase _currentPhase;

    /// <summary>
    /// Time.time when the activity last entered Running.
    /// </summary>
    protected float _startTime;

    [SerializeField]
    private ParticleSystem _attractParticleSystem;

    /// <summary>
    /// The point each NPC was given by NPCGetEntryPoint. The point's NPCReserved flag is set while
    /// it is held here.
    /// </summary>
    private Dictionary<IslandNPC, AttachmentPoint> _attachmentReservations = new Dictionary<IslandNPC, AttachmentPoint>();

    [SerializeField]
    protected List<IslandActivityEntryPoint> _entryPoints = new List<IslandActivityEntryPoint>();

    /// <summary>
    /// Pending delayed start, kept so it can be replaced or cancelled.
    /// </summary>
    private Coroutine _delayedStartActivityCoroutine;

    public enum Phase
    {
        Available,
        Running,
        Unavailable
    }
    
    protected float _currentSpeed = 1.0f;

    protected List<IslandNPC> _connectedNPCs = new List<IslandNPC>();

    public IslandActivitySettings Settings
    {
        get
        {
            return _settings;
        }
    }

    public ActivityAttachment AttachmentRules
    {
        get
        {
            return _attachmentRules;
        }
    }

    public Phase CurrentPhase
    {
        get
        {
            return _currentPhase;
        }
    }

    protected virtual void Awake()
    {
        DataManager.Instance.Activities.Add(this);
    }

    /// <summary>
    /// Moves the leaving point onto the nearest navmesh point found within 1 unit, and logs when
    /// nothing was hit. It then lets the attachment rules set up. A phase already set to Running
    /// starts the duration timer.
    /// </summary>
    public void Setup()
    {
        if (_leavingPoint != null)
        {
            var rc = RaycastControl.Instance.CheckIfCloseToNavMesh(_leavingPoint.transform.position, 1.0f);
            _leavingPoint.transform.position = rc.Point;
            if (!rc.TargetHit)
            {
                Debug.Log("!!!! Activity point not close enough to Navmesh: " + gameObject.name);
            }
        }
        _attachmentRules.ActivitySetup(this);

        if (_currentPhase == Phase.Running)
        {
            StartRunningActivity();
        }
    }

    protected virtual void Update()
    {
        // Endless durations never stop here. For example, a 30 s duration started at time 100
        // stops on the first frame after 130.
        if (_currentPhase == Phase.Running && !_settings.DurationEndless() && Time.time - _startTime > _settings.ActivityDuration)
        {
            StopActivity();
        }

        // The effect plays while the camera is 45 units or more away and stops once it comes
        // closer.
        if (_attractParticleSystem != null)
        {
            if (_attractParticleSystem.isPlaying)
            {
                if (InCameraRange())
                {
                    _attractParticleSystem.Stop();
                }
            }
            else if (!_attractParticleSystem.isPlaying && !InCameraRange())
            {
                _attractParticleSystem.Play();
            }
        }
    }

    private bool InCameraRange()
    {
        return Vector3.Distance(transform.position, AppController.Instance.ArLayer.UserCamera.transform.position) < 45;
    }

    public bool Full()
    {
        // Counts reservations, not connected NPCs.
        return _attachmentRules.Full(_attachmentReservations.Count);
    }

    /// <summary>
    /// A missing or empty list allows every NPC; otherwise the NPC's settings must be in the list.
    /// </summary>
    public virtual bool AllowsNPC(IslandNPC npc)
    {
        if (_settings != null && _settings.AllowedNPCs != null && _settings.AllowedNPCs.Length > 0)
        {
            for (int i = 0; i < _settings.AllowedNPCs.Length; i++)
            {
                if (_settings.AllowedNPCs[i] == npc.Settings)
                {
                    return true;
                }
            }
            return false;
        }
        else
        {
            return true;
        }
    }

    public bool NPCMeetsRequirements(IslandNPC npc)
    {
        if (_settings == null || _settings.HatsRequired == null || _settings.HatsRequired.Length == 0)
        {
            return true;
        }

        if (_settings.HatsRequired.Length == 0)
        {
            return true;
        }

        // Checks the hat set this NPC would receive if it joined now. For example, with 3 sets and
        // 1 NPC connected, set 1 is checked; with 2 or more connected, the last set applies.
        int setsRequired = Mathf.Min(_connectedNPCs.Count, _settings.HatsRequired.Length - 1);
        return npc.Wearables.HasRequirements(_settings.HatsRequired[setsRequired]);
    }

    public bool NPCIsConnected(IslandNPC npc)
    {
        if (npc)
        {
            return _connectedNPCs.Contains(npc);
        }
        return false;
    }

    public Vector3 GetLeavingPoint(IslandNPC npc)
    {
        if (_leavingPoint == null)
        {
            // Without a leaving point, the NPC leaves from where it stands.
            return npc.transform.position;
        }
        return _leavingPoint.position;
    }

    protected void SetAvailable(bool value)
    {
        _currentPhase = value ? Phase.Available : Phase.Unavailable;
    }

    /// <summary>
    /// Starting again cancels any pending start, so only the last call runs.
    /// </summary>
    protected void DelayedStartActivity(float delay = 1.0f)
    {
        if (_delayedStartActivityCoroutine != null)
        {
            StopCoroutine(_delayedStartActivityCoroutine);
        }
        _delayedStartActivityCoroutine = StartCoroutine(DelayedStartActivityCoroutine(delay));
    }

    private IEnumerator DelayedStartActivityCoroutine(float delay = 1.0f)
    {
        yield return new WaitForSeconds(delay);
        StartRunningActivity();
        _delayedStartActivityCoroutine = null;
    }

    public virtual void StartRunningActivity()
    {
        _startTime = Time.time;
        _currentPhase = Phase.Running;
    }

    /// <summary>
    /// Cancels a pending delayed start, marks the activity unavailable and detaches everything.
    /// Subclasses may reopen it afterwards.
    /// </summary>
    protected virtual void StopActivity()
    {
        if (_delayedStartActivityCoroutine != null)
        {
            StopCoroutine(_delayedStartActivityCoroutine);
        }
        _delayedStartActivityCoroutine = null;
        SetAvailable(false);
        _attachmentRules.DisconnectAllAttachments();
    }
    
    public virtual void DoAddNPC(IslandNPC npc, Attachment otherAttachment, AttachmentPoint point)
    {
        // A null point falls back to the NPC's unclaimed reservation before attaching.
        point = CheckForReservation(npc, point);

        AddNPCWithBehaviour(npc, otherAttachment, point);

        SortOutNPCReservations(npc, point);

        // Added before UpdateBehaviour, so counts seen there include this NPC.
        _connectedNPCs.Add(npc);

        NPCsConnectedChanged(npc, true);
    }

    private void NPCsConnectedChanged(IslandNPC npc, bool added)
    {
        UpdateBehaviour(npc, added);
    }

    protected virtual void UpdateBehaviour(IslandNPC npc, bool added)
    {
        if (added)
        {
            if (_settings.HatsRequired.Length != 0)
            {
                // The NPC is already counted, so the first NPC gets set 0. This matches the index
                // NPCMeetsRequirements checked before it joined.
                int setsRequired = Mathf.Min(_connectedNPCs.Count - 1, _settings.HatsRequired.Length - 1);
                npc.Wearables.AdjustToRequirements(_settings.HatsRequired[setsRequired]);
            }
        }
        else
        {
            // On disconnect, the NPC's wearables are reverted.
            npc.Wearables.RevertBack();
        }
    }

    public virtual void NPCDisconnect(IslandNPC npc, bool grabbed)
    {
        npc.Attachment.DisconnectFromAttachment(grabbed);
        NPCHasDisconnected(npc);
    }

    public void NPCHasDisconnected(IslandNPC npc)
    {
        CheckReservationCleanup(npc);
        _connectedNPCs.Remove(npc);
        NPCsConnectedChanged(npc, false);
    }

    /// <summary>
    /// Changing target only frees the reservation; the NPC stays connected.
    /// </summary>
    public void NPCChangedTarget(IslandNPC npc)
    {
        CheckReservationCleanup(npc);
    }

    private void CheckReservationCleanup(IslandNPC npc)
    {
        if (_attachmentReservations.ContainsKey(npc))
        {
            ReleaseReservation(_attachmentReservations[npc], npc);
            _attachmentReservations.Remove(npc);
        }
    }

    public Vector3 NPCGetEntryPoint(IslandNPC npc)
    {
        Vector3 npcPosition = npc.transform.position;
        switch (_settings.EntryType)
        {
            case IslandActivitySettings.EntryMethod.Radius:
                Vector3 dirToNPC = npcPosition - this.transform.position;
                // Inside the radius, the NPC enters where it stands. Otherwise it heads for the
                // circle edge facing it: with radius 5 and an NPC 12 units east, that is 5 units
                // east of the activity.
                if ((dirToNPC).magnitude < _settings.EntryRadius)
                {
                    return npcPosition;
                }
                else
                {
                    return this.transform.position + dirToNPC.normalized * _settings.EntryRadius;
                }
            case IslandActivitySettings.EntryMethod.Location:
                // Entrypoint override
                if (_entryPoints.Count > 0)
                {
                    // Explicit entry points take priority and reserve nothing.
                    return _entryPoints[Random.Range(0, _entryPoints.Count)].transform.position;
                }

                // else just pick available attach-point
                AttachmentPoint point = _attachmentRules.GetAvailablePoint(null, true);

                if (point == null)
                {
                    // With no free point, the first other point is returned without a reservation.
                    return _attachmentRules.AttachPointsOthers[0].transform.position;
                }

                // An NPC holds at most one reservation, so a previous one is released before it is
                // replaced.
                if (_attachmentReservations.ContainsKey(npc))
                {
                    ReleaseReservation(_attachmentReservations[npc], npc);
                    _attachmentReservations[npc] = point;
                }
                else
                {
                    _attachmentReservations.Add(npc, point);
                }


                AddReservation(_attachmentReservations[npc], npc);
                return point.transform.position;
            default:
                return npcPosition;
        }
    }

    private void AddNPCWithBehaviour(IslandNPC npc, Attachment otherAttachment, AttachmentPoint point)
    {
        // Grabbed NPCs use the grabbed override. When an override exists, the snap is called with
        // false and the override sequence runs on the point.
        if (npc.IsGrabbedStatus())
        {
            if (_settings.OverrideGrabbedBehaviour == null)
            {
                _attachmentRules.DoAddSnapControl(otherAttachment, point);
            }
            else
            {
                _attachmentRules.DoAddSnapControl(otherAttachment, point, false);
                _settings.OverrideGrabbedBehaviour.DoSequence(npc, point);
            }
        }
        else
        {
            if (_settings.OverrideBehaviour == null)
            {
                _attachmentRules.DoAddSnapControl(otherAttachment, point);
            }
            else
            {
                _attachmentRules.DoAddSnapControl(otherAttachment, point, false);
                _settings.OverrideBehaviour.DoSequence(npc, point);
            }
        }
    }

    private AttachmentPoint CheckForReservation(IslandNPC npc, AttachmentPoint point)
    {
        // Used only when no point is passed and the reserved point has not been claimed.
        if (point == null && _attachmentReservations.ContainsKey(npc) && _attachmentReservations[npc].Claimed == false)
        {
            return _attachmentReservations[npc];
        }
        else
        {
            return point;
        }
    }

    private void SortOutNPCReservations(IslandNPC npc, AttachmentPoint point)
    {
        if (point != null)
        {
            // The NPC's own reservation of this point is dropped first, so it is not evicted
            // below.
            if (_attachmentReservations.ContainsKey(npc) && _attachmentReservations[npc] == point)
            {
                CheckReservationCleanup(npc);
            }

            // Dump all npc's who tried to keep their spot
            if (_attachmentReservations.Keys.Count > 0)
            {
                // Clashing NPCs are gathered first and notified afterwards, so nothing changes the
                // dictionary while it is being enumerated.
                List<IslandNPC> npcsWithClashingPoints = new List<IslandNPC>();
                foreach (IslandNPC n in _attachmentReservations.Keys)
                {
                    if (_attachmentReservations[n] == point)
                    {
                        npcsWithClashingPoints.Add(n);
                    }
                }
                for (int n = 0; n < npcsWithClashingPoints.Count; n++)
                {
                    npcsWithClashingPoints[n].ReservationTaken(this);
                }
            }
        }
    }

    private void ReleaseReservation(AttachmentPoint point, IslandNPC npc)
    {
        // A reservation is kept as a single flag on the point.
        point.NPCReserved = false;
    }

    private void AddReservation(AttachmentPoint point, IslandNPC npc)
    {
        point.NPCReserved = true;
    }

    protected virtual void OnDrawGizmos()
    {
        if (_settings != null)
        {
            Color areaColor = Color.white;
            // Editor gizmo colour: cyan for Available, black for Unavailable, yellow for Running.
            switch (_currentPhase)
            {
                case Phase.Available:
                    areaColor = Color.cyan;
                    break;
                case Phase.Unavailable:
                    areaColor = Color.black;
                    break;
                case Phase.Running:
                    areaColor = Color.yellow;
                    break;
            }

            Gizmos.color = areaColor;
            Gizmos.DrawWireSphere(transform.position, _settings.EntryRadius);
        }

        if (_leavingPoint != null)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(_leavingPoint.position, 0.8f);
        }

        Gizmos.DrawIcon(transform.position + Vector3.up, "IslandActivitySettings Icon.png");
    }

}
