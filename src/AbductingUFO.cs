/*
 * Every so often this picks a free island NPC and has the UFO grab it. It then jumps the NPC
 * through the air to one of its landing points and releases it there. Start keeps only the landing
 * points that lie near the NavMesh and sets the first cooldown. Update calls ChooseTarget once no
 * abduction is running and the cooldown has passed. GoToTarget starts the flight and restarts the
 * cooldown. Release runs when the tween completes and clears _inProgress, which lets the next
 * abduction begin.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// UFO abducting NPCs script
/// </summary>
public class AbductingUFO : MonoBehaviour
{
    /// <summary>
    /// Range in seconds from when this UFO should select and abduct an NPC
    /// </summary>
    [SerializeField] private Vector2 _minMaxGapTime;

    [SerializeField] private UFO _ufo;

    /// <summary>
    /// Only points within 1 unit of the NavMesh are used; if none qualify, Update never starts an
    /// abduction.
    /// </summary>
    [SerializeField] private Transform[] _landingPointObjects;

    /// <summary>
    /// Used only when running in the editor, and only while it reports itself available.
    /// </summary>
    [SerializeField] private IslandNPC _DEVTarget;

    /// <summary>
    /// NPC to abduct
    /// </summary>
    private IslandNPC _target;

    /// <summary>
    /// Time in seconds from last abduction until this UFO should select and abduct another NPC
    /// </summary>
    private float _gapTime = 0;

    /// <summary>
    /// Time when this UFO last abducted an NPC
    /// </summary>
    private float _prevAbduction = 0;

    /// <summary>
    /// Is this UFO currently abducting an NPC
    /// </summary>
    private bool _inProgress;

    /// <summary>
    /// Cached Landing point world positions
    /// </summary>
    private List<Vector3> _landingPoints = new List<Vector3>();

    private void Start()
    {
        CalcGapTime();

        for(int i = 0; i < _landingPointObjects.Length; i++)
        {
            //See if landing position is close to NavMesh
            //If not this UFO won't be able to land
            RayCastResult result = RaycastControl.Instance.CheckIfCloseToNavMesh(_landingPointObjects[i].position, 1);
            if(result.TargetHit)
            {
                // Stores the snapped NavMesh hit point, not the marker's own position, so the NPC
                // lands on walkable ground.
                _landingPoints.Add(result.Point);
            }
        }
    }

    private void Update()
    {
        //if we have any landing points
        //If there isn't already an abduction happening
        //Target cooldown time has passed
        if(_landingPoints.Count > 0 && !_inProgress && (Time.time - _prevAbduction) > _gapTime)
        {
            // If no NPC is available, nothing changes and _inProgress stays false, so this is
            // tried again on the next frame.
            ChooseTarget();
        }
    }

    private void CalcGapTime()
    {
        _gapTime = Random.Range(_minMaxGapTime.x, _minMaxGapTime.y);
        // The cooldown counts from the grab, not from the landing. For example, with a range of
        // (20, 40) a roll of 30 at t=100 makes t=130 the earliest next abduction, provided the 8
        // second flight has finished.
        _prevAbduction = Time.time;
    }

    private void ChooseTarget()
    {
        //Allow setting a target for testing
        if(Application.isEditor && _DEVTarget != null && _DEVTarget.AvaliableForNewActivity())
        {
            _target = _DEVTarget;
            // Holds the NPC and blocks player grabbing so nothing else takes it during the flight.
            _target.Pause(-1f);
            _target.Interactable.GrabbableAllowed(false);
            GoToTarget();
        }
        else
        {
            //Loop through available NPCs
            //Randomise starting position
            int rndOffset = Random.Range(0, DataManager.Instance.IslandNPCs.Count);
            // Starting at a random offset and wrapping gives every NPC a chance to be checked
            // first. With 4 NPCs and offset 2 the order is 2, 3, 0, 1. With no NPCs the loop does
            // not run.
            for(int i = 0; i < DataManager.Instance.IslandNPCs.Count; i++)
            {
                //Find valid target
                int index = (i + rndOffset) % DataManager.Instance.IslandNPCs.Count;
                IslandNPC target = DataManager.Instance.IslandNPCs[index];
                if(target.AvaliableForNewActivity())
                {
                    _target = target;
                    _target.Pause(-1f);
                    _target.Interactable.GrabbableAllowed(false);
                    GoToTarget();
                    break;
                }
            }
        }
    }

    private void GoToTarget()
    {
        _inProgress = true;

        //Grab NPC
        _ufo.Grab(_target.Interactable, _target.transform.position);
        CalcGapTime();

        //Play grabbed animation
        _target.Animation.Grabbed(true);

        //Move towards landing position
        Vector3 landingPoint = _landingPoints[Random.Range(0, _landingPoints.Count)];

        // Arcs to the landing point with jump power 16, a single jump and an 8 second duration.
        Tween tween = _target.gameObject.transform.DOJump(landingPoint, 16, 1, 8);
        tween.SetEase(Ease.InOutSine);
        tween.OnComplete(() => {
            //Release NPC
            Release();
        });
        // Tags the tween with this component so it can be found or killed by id.
        tween.SetId(this);
    }

    private void Release()
    {
        // Cleared first so Update may choose a new target as soon as the cooldown allows.
        _inProgress = false;

        //Play landing animation
        _target.Animation.Grabbed(false);

        //Resume movement
        _target.Resume();
        _target.Interactable.GrabbableAllowed(true);

        //Release
        _ufo.Release();
    }
}
