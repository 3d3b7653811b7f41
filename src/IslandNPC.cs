/*
 * Drives one island NPC through a small state machine: idle, walking to an activity, joined,
 * grabbed and leaving. Setup must run once before Update does anything; it builds the model
 * through NPCAnimator, looks up bones under the model slot, wires the material, audio and wearable
 * events, then either attaches to a random start activity or goes idle. Every state change goes
 * through SwitchState, which first cancels this NPC's tweens and coroutines, so idle timers and
 * activity timers never outlive the state that started them. External callers (movement,
 * activities, grabbing) report events through the public methods, which translate them into state
 * switches.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class IslandNPC : MonoBehaviour
{
    public enum State
    {
        Idle,
        GoToActivity,
        JoinedActivity,
        Grabbed,
        ActivityBehaviour,
        LeavingActivity
    }

    public Action OnSpotReachedForActivity;

    [Space]
    public IslandActivity[] UnwantedActivities;

    [SerializeField]
    private State _currentState;

    [SerializeField]
    private IslandNPCSettings _settings;

    [SerializeField]
    private Transform _container;

    [SerializeField]
    [Space]
    private NPCMovement _movement;

    [SerializeField]
    private NPCAnimator _animation;

    [SerializeField]
    private NPCWearable _wearables;

    [SerializeField]
    private NPCAttachment _attachment;

    [SerializeField]
    private NPCEyelidController _eyeLids;

    [SerializeField]
    private NPCParticleEffects _effects;

    [SerializeField]
    private NPCAudio _audio;

    [SerializeField]
    private Interactable _interactable;

    [SerializeField]
    [Space]
    private Transform _modelSlot;

    [SerializeField]
    private Shadow _shadow;

    [Space]
    [SerializeField]
    private IslandActivity[] _startActivities;

    private Transform _headJoint;

    private Transform _legLeft;

    private Transform _legRight;

    private Transform _footLeft;

    private Transform _footRight;

    private Transform _handLeft;

    private Transform _handRight;

    private Renderer _renderer;

    private int _bodyMaterialIndex = -1;

    [SerializeField]
    private IslandActivity _currentActivity;

    /// <summary>
    /// Two-slot history of joined activities: index 0 is the latest, index 1 the one before,
    /// shifted on each switch to JoinedActivity.
    /// </summary>
    private IslandActivity[] _pastActivities = new IslandActivity[2];

    private Transform _npcParent;

    private bool _talking;

    private VerticalBehaviour _verticalBehaviour;

    private bool _enableVertical;

    private bool _paused;

    private float _pausedDuration;

    /// <summary>
    /// -1 means the pause has no time limit and lasts until Resume is called.
    /// </summary>
    private float _pausedStartTime = -1F;

    private bool _initialized;

    public State CurrentState
    {
        get
        {
            return _currentState;
        }
    }

    public Transform Container
    {
        get
        {
            return _container;
        }
    }

    public NPCMovement Movement
    {
        get
        {
            return _movement;
        }
    }

    public NPCAnimator Animation
    {
        get
        {
            return _animation;
        }
    }

    public NPCWearable Wearables
    {
        get
        {
            return _wearables;
        }
    }

    public NPCAudio Audio
    {
        get
        {
            return _audio;
        }
    }

    public Interactable Interactable
    {
        get
        {
            return _interactable;
        }
    }

    public NPCParticleEffects Effects
    {
        get
        {
            return _effects;
        }
    }

    public IslandNPCSettings Settings
    {
        get
        {
            return _settings;
        }
    }

    public NPCAttachment Attachment
    {
        get
        {
            return _attachment;
        }
    }

    public Transform ModelSlot
    {
        get
        {
            return _modelSlot;
        }
    }

    public Shadow Shadow
    {
        get
        {
            return _shadow;
        }
    }

    public Transform LegLeft
    {
        get
        {
            return _legLeft;
        }
    }

    public Transform LegRight
    {
        get
        {
            return _legRight;
        }
    }

    public Transform FootLeft
    {
        get
        {
            return _footLeft;
        }
    }

    public Transform FootRight
    {
        get
        {
            return _footRight;
        }
    }

    public Transform HandLeft
    {
        get
        {
            return _handLeft;
        }
    }

    public Transform HandRight
    {
        get
        {
            return _handRight;
        }
    }

    public IslandActivity CurrentActivity
    {
        get
        {
            return _currentActivity;
        }
    }

    public IslandActivity[] PastActivities
    {
        get
        {
            return _pastActivities;
        }
    }

    public Renderer Renderer
    {
        get
        {
            return _renderer;
        }
    }

    public int BodyMaterialIndex
    {
        get
        {
            return _bodyMaterialIndex;
        }
    }

    public Transform HeadJoint
    {
        get
        {
            return _headJoint;
        }
    }

    /// <summary>
    /// Registers in the global NPC list as soon as the object exists, before Setup has run.
    /// </summary>
    private void Awake()
    {
        DataManager.Instance.IslandNPCs.Add(this);
    }

    /// <summary>
    /// Order matters: the model must be instantiated by _animation.Setup before any bone lookup,
    /// because FindDescendant searches the instantiated hierarchy under _modelSlot.
    /// </summary>
    public void Setup()
    {
        _animation.Setup(this);
        FindDescendant("SKL_Ankle", _modelSlot, ref _footLeft);
        FindDescendant("SKR_Ankle", _modelSlot, ref _footRight);
        _movement.Setup(this);
        _wearables.Setup(this);
        _npcParent = transform.parent;
        _shadow.transform.localScale *= _settings.ShadowScaler;
        // Reading materials gives this renderer its own material instances, so the eyelid
        // controller gets a per-NPC material rather than the shared asset.
        _renderer = _modelSlot.gameObject.GetComponentInChildren<Renderer>();
        if (_settings.MaterialOverride != null)
        {
            _renderer.material = _settings.MaterialOverride;
        }
        for (int i = 0; i < _renderer.sharedMaterials.Length; i++)
        {
            // If several slots use the character shader, the last one wins; if none does, the
            // index stays -1.
            if (_renderer.sharedMaterials[i].shader.name == "SummerCamp/Characters/Character")
            {
                _bodyMaterialIndex = i;
            }
            if (_renderer.materials[i].shader.name == "Custom/CharacterEyelid")
            {
                _eyeLids.Setup(_renderer.materials[i]);
            }
        }
        FindDescendant("SKL_UpperLeg", _modelSlot, ref _legLeft);
        FindDescendant("SKR_UpperLeg", _modelSlot, ref _legRight);
        FindDescendant("SKL_Hand", _modelSlot, ref _handLeft);
        FindDescendant("SKR_Hand", _modelSlot, ref _handRight);
        FindDescendant("SK_Head", _modelSlot, ref _headJoint);
        if (_settings.AudioSettings != null)
        {
            _audio.Setup(_settings.AudioSettings, _headJoint);
        }
        // SK_Head must exist under the model, otherwise _headJoint is null here and this line
        // throws.
        _headJoint.gameObject.AddComponent<NPCLookable>();
        _interactable.Highlight(false, true);
        _wearables.OnWearableGiven += WearableGiven;
        _wearables.OnWearableChecked += WearableChecked;
        if (_startActivities == null || _startActivities.Length == 0)
        {
            SwitchState(State.Idle, null);
        }
        else
        {
            // Random.Range with ints excludes the upper bound, so any index from 0 to Length - 1
            // can be picked.
            IslandActivity activity = _startActivities[UnityEngine.Random.Range(0, _startActivities.Length)];
            if (activity.AttachmentRules.CanAdd(_attachment, null))
            {
                // The NPC is placed directly on the activity's attachment point instead of walking
                // there; no state switch is made on this path.
                transform.position = activity.AttachmentRules.transform.position;
                activity.AttachmentRules.DoAdd(_attachment, null);
            }
            else
            {
                SwitchState(State.Idle, null);
            }
        }
        _initialized = true;
    }

    /// <summary>
    /// A duration of zero or less pauses until Resume; a positive duration is timed by Update, e.g.
    /// Pause(2) at time 10 resumes on the first frame after time 12.
    /// </summary>
    public void Pause(float duration = -1F)
    {
        _paused = true;
        _movement.Pause();
        _pausedStartTime = -1;
        if (duration > 0)
        {
            _pausedStartTime = Time.time;
            _pausedDuration = duration;
        }
    }

    public void Resume()
    {
        _paused = false;
        _movement.Resume();
        _pausedStartTime = -1;
    }

    private void Update()
    {
        if (!_initialized)
        {
            return;
        }
        // Auto-resume only applies to timed pauses, since indefinite ones keep _pausedStartTime at
        // -1.
        if (_paused && _pausedStartTime > -1 && Time.time - _pausedStartTime > _pausedDuration)
        {
            Resume();
        }
        // While walking to an activity, re-picks a destination if the target filled up or became
        // unavailable in the meantime.
        if (!_paused && _currentState == State.GoToActivity && _currentActivity != null)
        {
            if (_currentActivity.Full() || _currentActivity.CurrentPhase == IslandActivity.Phase.Unavailable)
            {
                GoToRandomActivity();
            }
        }
    }

    private void SwitchState(State state, IslandActivity activity)
    {
        SwitchState(state, activity, Vector3.zero);
    }

    /// <summary>
    /// Killing tweens with this NPC as id cancels the disconnect timer set in JoinedActivity, and
    /// stopping coroutines cancels any pending IdleRoutine, before the new state is entered.
    /// ActivityBehaviour has no case, so switching to it only sets the field; LeavingActivity
    /// leaves the vertical behaviour as it was.
    /// </summary>
    private void SwitchState(State state, IslandActivity activity, Vector3 spot, string activityTrigger = "", string activityBoolean = "")
    {
        DOTween.Kill(this);
        StopAllCoroutines();
        _currentState = state;
        switch (_currentState)
        {
            case State.Idle:
                IdleEnter();
                EnableVerticalBehaviour(true);
                break;
            case State.GoToActivity:
                _currentActivity = activity;
                _movement.GoToActivity(activity);
                EnableVerticalBehaviour(true);
                break;
            case State.Grabbed:
                _movement.Stop(false);
                EnableVerticalBehaviour(false);
                break;
            case State.JoinedActivity:
                _currentActivity = activity;
                _pastActivities[1] = _pastActivities[0];
                _pastActivities[0] = _currentActivity;
                _animation.JoinActivity(activityTrigger, activityBoolean);
                EnableVerticalBehaviour(false);
                break;
            case State.LeavingActivity:
                _movement.ReturnAgentToPreActivity(spot);
                break;
        }
    }

    /// <summary>
    /// Called on arrival; if the activity's rules refuse the NPC now, it falls back to idle
    /// instead.
    /// </summary>
    public void ActivityReached(IslandActivity activity)
    {
        if (activity.AttachmentRules.CanAdd(_attachment, null))
        {
            activity.AttachmentRules.DoAdd(_attachment, null);
        }
        else
        {
            SwitchState(State.Idle, null);
        }
    }

    private void IdleEnter()
    {
        _movement.Idle();
        StartCoroutine(IdleRoutine());
    }

    /// <summary>
    /// Without an override the wait is a whole number of seconds from 3 to 9, because the int
    /// overload of Random.Range excludes 10. After the wait it picks a new activity, so idling
    /// loops back into activity search.
    /// </summary>
    private IEnumerator IdleRoutine(float overrideTime = -1F)
    {
        float waitTime = UnityEngine.Random.Range(3, 10);
        if (overrideTime != -1f)
        {
            waitTime = overrideTime;
        }

        yield return new WaitForSeconds(waitTime);
        GoToRandomActivity();
    }

    /// <summary>
    /// The animation is set here with the real trigger and boolean; the second JoinActivity call
    /// made inside SwitchState passes empty strings, which NPCAnimator ignores. The timer is
    /// created after SwitchState so its DOTween.Kill does not remove it; it still dies on the next
    /// state switch.
    /// </summary>
    public void JoinedActivity(IslandActivity activity, bool sitting, string activityTrigger = "", string activityBoolean = "")
    {
        _shadow.gameObject.SetActive(!sitting);
        _movement.Stop(!sitting);
        _animation.JoinActivity(activityTrigger, activityBoolean);
        _animation.SittingDown(sitting);
        SwitchState(State.JoinedActivity, activity);
        // Activities that do not hold the NPC release it after their NPC duration by disconnecting
        // it.
        if (!activity.Settings.HoldsNPC())
        {
            DOTween.Sequence().SetId(this).InsertCallback(activity.Settings.GetNPCDuration(), delegate ()
            {
                activity.NPCDisconnect(this, false);
            });
        }
    }

    public void SetMovement(bool value)
    {
        _movement.Stop(value);
    }

    /// <summary>
    /// Restores the parent saved in Setup, since joining an activity may have reparented the NPC.
    /// </summary>
    public void LeftActivity()
    {
        _shadow.gameObject.SetActive(true);
        _animation.LeaveActivity();
        transform.parent = _npcParent;
        if (_currentActivity != null)
        {
            _currentActivity.NPCHasDisconnected(this);
            Vector3 leavingPoint = _currentActivity.GetLeavingPoint(this);
            // The leaving point is snapped to the nearest navmesh position within 1 unit so the
            // agent can walk back to it.
            leavingPoint = MonoSingleton<RaycastControl>.Instance.GetClosestNavmeshPosition(leavingPoint, 1f, true);
            SwitchState(State.LeavingActivity, null, leavingPoint);
            _currentActivity = null;
        }
        else
        {
            SwitchState(State.Idle, null);
        }
    }

    public void GoToActivity(IslandActivity activity)
    {
        SwitchState(State.GoToActivity, activity);
    }

    public void GoToSpot(Vector3 point)
    {
        _movement.GoToDestination(point);
    }

    /// <summary>
    /// Unless an OnSpotReachedForActivity handler has put the NPC into JoinedActivity, it idles;
    /// the random IdleRoutine started by SwitchState is replaced by a fixed 2 second wait.
    /// </summary>
    public void SpotReached()
    {
        if (OnSpotReachedForActivity != null)
        {
            OnSpotReachedForActivity();
        }
        if (_currentState != State.JoinedActivity)
        {
            SwitchState(State.Idle, null);
            StopAllCoroutines();
            StartCoroutine(IdleRoutine(2F));
        }
    }

    /// <summary>
    /// A timed or indefinite pause is lifted first so movement is resumed before Grabbed stops it.
    /// </summary>
    public void GotGrabbed()
    {
        if (_paused)
        {
            Resume();
        }
        SwitchState(State.Grabbed, null);
        _shadow.StickToGround(true);
        _animation.Grabbed(true);
    }

    /// <summary>
    /// Same idle fallback as a normal release, but with a 1 second wait and no conversation
    /// attempt.
    /// </summary>
    public void GotReleasedAfterSusie()
    {
        _animation.Jumping(false);
        _animation.Grabbed(false);
        _shadow.StickToGround(false);
        _shadow.gameObject.SetActive(true);
        SwitchState(State.Idle, null);
        StopAllCoroutines();
        StartCoroutine(IdleRoutine(1F));
    }

    /// <summary>
    /// When dropped onto an activity nothing switches here, leaving the state to whatever the
    /// activity does; otherwise the NPC idles for 5 seconds and may be pulled into a conversation.
    /// </summary>
    public void HasBeenReleased(bool releasedOnActivity)
    {
        _animation.Jumping(false);
        _animation.Grabbed(false);
        _shadow.StickToGround(false);
        if (!releasedOnActivity)
        {
            _shadow.gameObject.SetActive(true);
            SwitchState(State.Idle, null);
            StopAllCoroutines();
            StartCoroutine(IdleRoutine(5F));
            Animation.LookAt.LookAtUser(false);
            MonoSingleton<ActivityManager>.Instance.TryStartNPCConversation(this);
        }
    }

    public bool IsGrabbedStatus()
    {
        return _currentState == State.Grabbed;
    }

    private void WearableChecked()
    {
        WearableGiven();
    }

    /// <summary>
    /// Both wearable events freeze the NPC for 2 seconds.
    /// </summary>
    private void WearableGiven()
    {
        Pause(2F);
    }

    public void SetVerticalBehaviour(VerticalBehaviour value)
    {
        _verticalBehaviour = value;
        UpdateVerticalStatus();
    }

    /// <summary>
    /// The flag is stored so a VerticalBehaviour assigned later through SetVerticalBehaviour picks
    /// up the current setting.
    /// </summary>
    private void EnableVerticalBehaviour(bool value)
    {
        _enableVertical = value;
        UpdateVerticalStatus();
    }

    private void UpdateVerticalStatus()
    {
        if (_verticalBehaviour != null)
        {
            _verticalBehaviour.SetActive(_enableVertical);
        }
    }

    public void ReservationTaken(IslandActivity activity)
    {
        if (activity.AttachmentRules.CanAdd(_attachment, null))
        {
            SwitchState(State.GoToActivity, activity);
        }
        else
        {
            SwitchState(State.Idle, null);
        }
        if (_currentState == State.JoinedActivity)
        {
            Debug.Log("!!!!! SHOULD NOT HAPPEN");
        }
    }

    /// <summary>
    /// Only idle or walking NPCs can be redirected; joined, grabbed and leaving ones are refused.
    /// </summary>
    public bool AvaliableForNewActivity()
    {
        if (_currentState == State.Idle || _currentState == State.GoToActivity)
        {
            return true;
        }
        return false;
    }

    public void GoToRandomActivity()
    {
        // Without an ActivityManager, another idle wait is started so the search is retried later.
        if (MonoSingleton<ActivityManager>.Instance == null)
        {
            StartCoroutine(IdleRoutine());
            return;
        }
        // The most recent activity is passed so the manager can take it into account when
        // choosing.
        IslandActivity randomLegitActivity = MonoSingleton<ActivityManager>.Instance.GetRandomLegitActivity(this, _pastActivities[0]);
        if (randomLegitActivity == null)
        {
            // Idle starts a new IdleRoutine, so a failed search is retried after another 3 to 9
            // seconds.
            SwitchState(State.Idle, null);
        }
        else
        {
            SwitchState(State.GoToActivity, randomLegitActivity);
        }
    }

    /// <summary>
    /// Depth-first search by name. A matching node's children are not searched, a later match
    /// overwrites an earlier one, and with no match result keeps whatever value it had.
    /// </summary>
    public static void FindDescendant(string name, Transform t, ref Transform result)
    {
        if (t.name == name)
        {
            result = t;
        }
        else
        {
            for (int i = 0; i < t.childCount; i++)
            {
                FindDescendant(name, t.GetChild(i), ref result);
            }
        }
    }

    /// <summary>
    /// Draws a placeholder body and head in edit mode only, tinted by the settings colour or white
    /// when no settings are assigned.
    /// </summary>
    private void OnDrawGizmos()
    {
        if (!Application.isPlaying)
        {
            Gizmos.color = (_settings ? _settings.ColorCode : Color.white);
            Gizmos.DrawCube(transform.position + Vector3.up, new Vector3(0.5f, 2f, 0.5f));
            Gizmos.DrawSphere(transform.position + Vector3.up * 2f, 0.6f);
        }
    }
}
