/*
 * Wraps the NPC model's Animator behind named actions, setting Animator parameters and playing the
 * matching voice line through NPCAudio. Setup must be called first: it instantiates the model,
 * chooses the controller, adds the look-at component and takes the audio reference that the other
 * methods use. Activity animations are driven by caller-supplied trigger and boolean names; the
 * boolean name is remembered so LeaveActivity can switch it off. Sitting and floating are kept
 * apart: setting one clears the other.
 */
using System;
using UnityEngine;

public class NPCAnimator : MonoBehaviour
{
    [SerializeField]
    private RuntimeAnimatorController _defaultAnimatorController;

    private Animator _animator;

    private NPCLookAt _lookAt;

    private string _activityAnimBoolean;

    private NPCAudio _audio;

    public Animator Animator
    {
        get
        {
            return _animator;
        }
    }

    public NPCLookAt LookAt
    {
        get
        {
            return _lookAt;
        }
        set {
            _lookAt = value;
        }
    }

    public void Setup(IslandNPC npc)
    {
        // The model is spawned under the NPC's model slot keeping its local transform; the
        // Animator is read from the spawned root.
        GameObject model = UnityEngine.Object.Instantiate(npc.Settings.ModelPrefab, npc.ModelSlot, false);
        _animator = model.GetComponent<Animator>();
        _animator.runtimeAnimatorController = ((npc.Settings.AnimatorControllerOverride == null) ? _defaultAnimatorController : npc.Settings.AnimatorControllerOverride);
        // Root motion is off, so the animations never move the NPC.
        _animator.applyRootMotion = false;
        _lookAt = model.AddComponent<NPCLookAt>();
        _lookAt.Setup(npc, _animator, this);
        _audio = npc.Audio;
    }

    /// <summary>
    /// Floats are damped over 0.1 seconds, so blend values ease toward the target instead of
    /// jumping.
    /// </summary>
    public void UpdateMovementStatus(float verticalAxis, float horizontalAxis, bool isMoving)
    {
        _animator.SetFloat("fVerticalMovement", verticalAxis, 0.1f, Time.deltaTime);
        _animator.SetFloat("fHorizontalMovement", horizontalAxis, 0.1f, Time.deltaTime);
        _animator.SetBool("bMoving", isMoving);
    }

    public void SittingDown(bool value)
    {
        _animator.SetBool("bSitting", value);
        // An NPC sitting down cannot stay floating.
        if (value && _animator.GetBool("bFloating"))
        {
            _animator.SetBool("bFloating", false);
        }
    }

    public void Swimming(bool value)
    {
        _animator.SetBool("bSwimming", value);
    }

    public void WaveWand()
    {
        _animator.SetTrigger("tWaveWand");
    }

    public void Jumping(bool value)
    {
        _animator.SetBool("bJumping", value);
    }

    public void Dizzy(bool value)
    {
        if (value)
        {
            _audio.PlayVoiceLine(NPCAudio.VoiceLine.Suffering);
        }
        _animator.SetBool("bDizzy", value);
    }

    /// <summary>
    /// Grabbing clears sitting before floating starts; releasing only clears floating.
    /// </summary>
    public void Grabbed(bool value)
    {
        if (value && _animator.GetBool("bSitting"))
        {
            _animator.SetBool("bSitting", !value);
        }
        SetFloating(value);
    }

    private void SetFloating(bool value)
    {
        if (value)
        {
            _audio.PlayVoiceLine(NPCAudio.VoiceLine.Falling);
        }
        _animator.SetBool("bFloating", value);
    }

    public void Shrug()
    {
        _audio.PlayVoiceLine(NPCAudio.VoiceLine.Shrugging);
        _animator.SetTrigger("tShrug");
    }

    public void SetTalking(bool value)
    {
        if (value)
        {
            _audio.PlayVoiceLine(NPCAudio.VoiceLine.Talking);
        }
        _animator.SetBool("bTalking", value);
    }

    public void SetListening(bool value)
    {
        if (value)
        {
            _audio.PlayVoiceLine(NPCAudio.VoiceLine.Listening);
        }
        _animator.SetBool("bListening", value);
    }

    public void SetServe(bool value)
    {
        _animator.SetBool("bServing", value);
    }

    public void HoldingObject(bool value)
    {
        _animator.SetBool("bHoldingObject", value);
    }

    public void Wave()
    {
        _audio.PlayVoiceLine(NPCAudio.VoiceLine.Waving);
        _animator.SetTrigger("tWave");
    }

    public void FistPump()
    {
        _audio.PlayVoiceLine(NPCAudio.VoiceLine.Winning);
        _animator.SetTrigger("tFistPump");
    }

    public void Winning()
    {
        _audio.PlayVoiceLine(NPCAudio.VoiceLine.Winning);
        _animator.SetTrigger("tWinner");
    }

    public void Losing()
    {
        _audio.PlayVoiceLine(NPCAudio.VoiceLine.Losing);
        _animator.SetTrigger("tLoser");
    }

    public void Cheer()
    {
        _audio.PlayVoiceLine(NPCAudio.VoiceLine.Cheering);
        _animator.SetTrigger("tCheer");
    }

    public void Sad()
    {
        _audio.PlayVoiceLine(NPCAudio.VoiceLine.Disappointed);
        _animator.SetTrigger("tSad");
    }

    /// <summary>
    /// Empty or null names are skipped, so callers can pass only a trigger, only a boolean, or
    /// neither.
    /// </summary>
    public void JoinActivity(string animationTrigger, string animationBoolean)
    {
        SetActivityTrigger(animationTrigger);
        SetActivityBoolean(animationBoolean);
    }

    /// <summary>
    /// Unlocks and clears the look-at target, turns off the remembered activity boolean and stands
    /// the NPC up.
    /// </summary>
    public void LeaveActivity()
    {
        _lookAt.Lock(false);
        _lookAt.SetTarget(null);
        DisableActivityBoolean();
        SittingDown(false);
    }

    private void SetActivityTrigger(string animationTrigger)
    {
        if (!string.IsNullOrEmpty(animationTrigger))
        {
            _animator.SetTrigger(animationTrigger);
        }
    }

    private void SetActivityBoolean(string animationBoolean)
    {
        if (!string.IsNullOrEmpty(animationBoolean))
        {
            // Only the latest boolean name is kept, so DisableActivityBoolean clears just that
            // one.
            _activityAnimBoolean = animationBoolean;
            _animator.SetBool(_activityAnimBoolean, true);
        }
    }

    private void DisableActivityBoolean()
    {
        if (!string.IsNullOrEmpty(_activityAnimBoolean))
        {
            _animator.SetBool(_activityAnimBoolean, false);
            _activityAnimBoolean = string.Empty;
        }
    }
}
