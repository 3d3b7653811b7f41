/*
 * Plays an NPC's voice lines and footsteps through AudioController. Setup maps each VoiceLine to
 * an audio id from NPCAudioSettings and the head joint the voice follows; until then every voice
 * line call returns silently. Clicks on the sibling Interactable play the Poked line.
 */
using System.Collections.Generic;
using UnityEngine;

public class NPCAudio : MonoBehaviour
{
    public enum VoiceLine
    {
        Winning,
        Losing,
        Cheering,
        Disappointed,
        Talking,
        Listening,
        Falling,
        Panicking,
        Waving,
        Suffering,
        Poked,
        Shrugging,
        FistPumping
    }

    private string _footStep;

    private Transform _headJoint;

    private Dictionary<VoiceLine, string> _voiceLineDict;

    [SerializeField]
    private Interactable _interactable;

    private bool _setupCompleted;

    /// <summary>
    /// Editor-time fill-in of the Interactable reference; Awake does the same at runtime before
    /// subscribing.
    /// </summary>
    private void Reset()
    {
        if (_interactable == null)
        {
            _interactable = GetComponent<Interactable>();
        }
    }

    private void Awake()
    {
        if (_interactable == null)
        {
            _interactable = GetComponent<Interactable>();
        }
        _interactable.OnClicked += OnClick;
    }

    private void OnClick()
    {
        PlayVoiceLine(VoiceLine.Poked);
    }

    public void Setup(NPCAudioSettings settings, Transform headJoint)
    {
        _headJoint = headJoint;
        _voiceLineDict = new Dictionary<VoiceLine, string>();
        _voiceLineDict[VoiceLine.Winning] = settings.Winning;
        _voiceLineDict[VoiceLine.Losing] = settings.Losing;
        _voiceLineDict[VoiceLine.Cheering] = settings.Cheering;
        _voiceLineDict[VoiceLine.Disappointed] = settings.Disappointed;
        _voiceLineDict[VoiceLine.Talking] = settings.Talking;
        _voiceLineDict[VoiceLine.Listening] = settings.Listening;
        _voiceLineDict[VoiceLine.Falling] = settings.Falling;
        _voiceLineDict[VoiceLine.Panicking] = settings.Panicking;
        _voiceLineDict[VoiceLine.Waving] = settings.Waving;
        _voiceLineDict[VoiceLine.Suffering] = settings.Suffering;
        _voiceLineDict[VoiceLine.Poked] = settings.Poked;
        _voiceLineDict[VoiceLine.Shrugging] = settings.Shrugging;
        _voiceLineDict[VoiceLine.FistPumping] = settings.FistPumping;
        _footStep = settings.Footstep;
        _setupCompleted = true;
    }

    /// <summary>
    /// Ids of length 0 or 1 count as no sound, so a settings entry can be left blank to silence one
    /// line.
    /// </summary>
    public void PlayVoiceLine(VoiceLine line)
    {
        if (!_setupCompleted)
        {
            return;
        }
        string audioId = _voiceLineDict[line];
        if (audioId.Length <= 1)
        {
            return;
        }
        AudioController.Play(audioId, _headJoint);
    }

    public void FootStep()
    {
        if (_footStep == null || _footStep.Length == 0)
        {
            return;
        }
        // Footsteps play at the current position rather than following a transform.
        AudioController.Play(_footStep, transform.position, null);
    }
}
