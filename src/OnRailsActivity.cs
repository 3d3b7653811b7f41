/*
 * Carries one NPC along a DOTween path on a vehicle, then puts the vehicle back where it stood at
 * Awake. When an NPC is added, StartRailsActivity marks the activity active, optionally hides the
 * NPC's legs and turns on emission. A coroutine then waits _startDelay before rewinding and
 * playing the path. The ride ends either through OnPathComplete or because the NPC is removed:
 * removal before the path starts stops at once, while removal during the ride runs Disappear
 * first. Both routes finish in StopRailsActivity, which clears the NPC, frees the activity and
 * resets the vehicle.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;

public class OnRailsActivity : IslandActivity
{
    [SerializeField, Space]
    protected Transform _vehicle;
    [SerializeField]
    protected DOTweenPath _path;
    [SerializeField]
    private bool _hideLegs;

    [SerializeField, Space]
    private float _startDelay = 2f;

    [SerializeField, Space]
    private ParticleSystem _vanishFX;
    [SerializeField]
    private Vector3 _vanishOffset;

    [SerializeField, Space]
    private float _impulseMod = 5f;
    [SerializeField, Space]
    private Transform _lookAtTarget;
    [SerializeField, Space]
    private ParticleSystem[] _activeParticles;

    protected IslandNPC _currentNPC;

    protected bool _active;
    protected bool _pathStarted;
    protected bool _disappearing;

    Coroutine _startRoutine;
    private Vector3 _vehicleStartPos;
    private Quaternion _vehicleStartRot;

    private Tween _impulse;

    protected override void Awake()
    {
        base.Awake();

        // The pose StopRailsActivity restores the vehicle to is captured once, here.
        _vehicleStartPos = _vehicle.position;
        _vehicleStartRot = _vehicle.rotation;

        Interactable inter = GetComponent<Interactable>();

        if(inter != null)
            inter.OnClicked += OnClick;

        // Emission is only switched on while an NPC rides.
        SetActiveParticles(false);
    }

    private void OnClick()
    {
        // Killing the running impulse stops repeated clicks from stacking two tweens on the same
        // time scale.
        if(_impulse != null)
            _impulse.Kill();

        // Ramps the path's time scale to _impulseMod in 0.1 s, then eases it back to 1 over 3 s;
        // with the default 5, the ride briefly runs five times faster.
        _impulse = DOTween.To(() => _path.tween.timeScale, x => _path.tween.timeScale = x, _impulseMod, 0.1f).
            OnComplete(() => _impulse = DOTween.To(() => _path.tween.timeScale, x => _path.tween.timeScale = x, 1, 3f));
    }

    protected override void Update()
    {
        base.Update();

    }

    protected override void UpdateBehaviour(IslandNPC npc, bool added)
    {
        if(added)
        {
            // Only one NPC can ride at a time, so a second add is logged and ignored.
            if(_active)
            {
                Debug.LogError("Adding NPC to an already active Rails Activity!");
            }
            else
            {
                StartRailsActivity(npc);
                StartRunningActivity();

                if(_lookAtTarget != null)
                {
                    npc.Animation.LookAt.SetTarget(_lookAtTarget);
                    npc.Animation.LookAt.Lock(true);
                }
            }
        }
        else
        {
            // Removal only acts while the activity is active.
            if(_active)
            {
                if(_lookAtTarget != null)
                {
                    npc.Animation.LookAt.SetTarget(null);
                    npc.Animation.LookAt.Lock(false);
                }

                // ResetRails chooses between an immediate stop and the vanish sequence, depending
                // on whether the path has begun.
                ResetRails();
            }
        }
    }

    protected virtual void StartRailsActivity(IslandNPC npc)
    {
        _active = true;
        _currentNPC = npc;

        if(_hideLegs)
            SetLegs(npc, false);

        SetActiveParticles(true);
        // The routine is kept so that ResetRails can cancel the delayed start if the NPC leaves
        // during the wait.
        _startRoutine = StartCoroutine(StartRailsRoutine());
    }

    IEnumerator StartRailsRoutine()
    {
        yield return new WaitForSeconds(_startDelay);

        // This is set before playing, so any removal from here on takes the Disappear route
        // instead of stopping the coroutine.
        _pathStarted = true;
        _path.DORewind();
        _path.DOPlay();
    }

    //DOTWEEN PATH CALLBACK
    public void OnPathComplete()
    {
        // Called when the path finishes; it ends the ride the normal way.
        SetActiveParticles(false);
        StopRailsActivity();
    }

    protected virtual void StopRailsActivity()
    {
        if(_hideLegs)
            SetLegs(_currentNPC, true);

        _active = false;

        // The NPC cheers on every stop, including an early removal, so _currentNPC is only cleared
        // afterwards.
        _currentNPC.Animation.Cheer();

        _currentNPC = null;
        _pathStarted = false;

        StopActivity();
        SetAvailable(true);

        // An open path leaves the vehicle at its far end, so after 1 s it pops back to the start
        // with the vanish effect and an elastic scale. A closed path is reset at once.
        if(!_path.isClosedPath)
        {
            // The teleport runs in OnPlay, when the delayed tween actually starts.
            _vehicle.DOScale(1, 0.2f).SetEase(Ease.OutElastic).SetDelay(1).OnPlay(() =>
            {
                PlayVanishParticle(_vehicle.position);
                _vehicle.position = _vehicleStartPos;
                _vehicle.rotation = _vehicleStartRot;
            }); ;
        }
        else
        {
            _vehicle.position = _vehicleStartPos;
            _vehicle.rotation = _vehicleStartRot;
        }
    }

    private void SetLegs(IslandNPC npc, bool value)
    {
        // A zero scale hides the legs without disabling their objects; restoring them always sets
        // the scale to one.
        Vector3 scale = value ? Vector3.one : Vector3.zero;
        npc.LegLeft.transform.localScale = scale;
        npc.LegRight.transform.localScale = scale;
    }

    private void ResetRails()
    {
        // While still in the start delay, the pending coroutine is cancelled and the ride stops
        // directly.
        if(!_pathStarted)
        {
            StopCoroutine(_startRoutine);
            SetActiveParticles(false);
            StopRailsActivity();
        }
        else
        {
            // This guard keeps a second removal from starting another Disappear while one is
            // running.
            if(!_disappearing)
            {
                StartCoroutine(Disappear());
            }
        }
    }

    IEnumerator Disappear()
    {
        _disappearing = true;
        // The path is paused rather than completed, so OnPathComplete does not fire; the next
        // start rewinds it anyway.
        _path.DOPause();

		_vehicle.gameObject.SetActive(false);

        // The effect plays where the vehicle vanished, before the vehicle is moved back.
        PlayVanishParticle(_vehicle.position);
        SetActiveParticles(false);

        yield return new WaitForSeconds(0.1f);
        // The vehicle reappears at the start by growing from zero with a bounce. Only its position
        // is set here; StopRailsActivity restores the rotation.
        _vehicle.localScale = Vector3.zero;
        _vehicle.DOScale(1, 0.2f).SetEase(Ease.OutElastic);

        _vehicle.gameObject.SetActive(true);

        _vehicle.transform.position = _vehicleStartPos;

        _disappearing = false;
        StopRailsActivity();
    }

    private void PlayVanishParticle(Vector3 position)
    {
        if(_vanishFX == null)
            return;
        // Because of the early return, the sound only plays when a vanish effect is assigned.
        AudioController.Play("VanishPoof", position, null);

        _vanishFX.Play();
        _vanishFX.transform.position = position + _vanishOffset;
    }

    private void SetActiveParticles(bool value)
    {
        if(_activeParticles == null)
            return;
        foreach(ParticleSystem particle in _activeParticles)
        {
            // The emission module is a struct handle, and setting enabled through this copy still
            // changes the particle system.
            var em = particle.emission;
            em.enabled = value;
        }
    }
}
