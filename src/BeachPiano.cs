/*
 * Runs a floor piano whose keys are pressed by player clicks and by NPCs jumping onto them. Awake
 * adds an Interactable to every white and black key transform and wraps each one in a
 * BeachPianoKey, which animates the key, plays its note and fires particles. While NPCs are
 * connected, Update waits for a shared timer to expire and then makes one random NPC jump. It
 * jumps either to the next note of a randomly chosen BeachPianoSequence or to a random free key.
 * Per-NPC dictionaries hold the key each NPC stands on and a string tween id, so its jump can be
 * killed and its key released when it leaves.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using Temple;
using Temple.Extensions;

public class BeachPiano : IslandActivity
{
    /// <summary>
    /// One key of the piano. It holds the key transform, a landing offset in the key's local space,
    /// a particle system shared by all keys of its colour and the audio name, and it tracks whether
    /// an NPC stands on it.
    /// </summary>
    [System.Serializable]
    public class BeachPianoKey
    {
        private Transform _transform;
        private Interactable _interactable;
        private string _audioString;
        private Vector3 _offset;

        private ParticleSystem _particleFX;
        
        private bool _occupied;

        /// <summary>
        /// Makes the key clickable with the key object as its model, and subscribes this key's
        /// click handler.
        /// </summary>
        public BeachPianoKey(Transform t, Interactable i, ParticleSystem p, Vector3 offset, string s)
        {
            _transform = t;
            _interactable = i;
            _interactable.Clickable = true;
            _interactable.Model = t.gameObject;
            _interactable.OnClicked += OnClicked;
            _audioString = s;
            _offset = offset;
            _particleFX = p;
        
        }

        public bool Occupied
        {
            get
            {
                return _occupied;
            }
        }

        /// <summary>
        /// Converts the local offset to world space, so the landing spot follows the key's current
        /// rotation.
        /// </summary>
        public Vector3 GetJumpPosition()
        {
            return _transform.TransformPoint(_offset);
        }

        /// <summary>
        /// Called with true when an NPC lands and false when it leaves. An NPC press keeps the key
        /// down until this is called again with false.
        /// </summary>
        public void JumpedOn(bool occupied)
        {
            _occupied = occupied; 
            SetKeyState(occupied, true);
        }

        public void OnClicked()
        {
            // Clicks are ignored while an NPC stands on the key, so the key is not raised under
            // it.
            if (_occupied)
            {
                return;
            }

            SetKeyState(true, false);
        }


        /// <summary>
        /// Kill with complete true snaps any running tween of this key to its end before a new
        /// sequence with the same id is built. A press by an NPC only tilts the key 5 degrees in
        /// 0.15 s and leaves it down. A click tilts it, holds for 0.35 s and returns it to zero in
        /// 0.25 s. A release (down false) only appends the 0.25 s return, with no sound or
        /// particles.
        /// </summary>
        public void SetKeyState(bool down, bool byNPC)
        {
            DOTween.Kill(this, true);
            Sequence keyTween = DOTween.Sequence();
            keyTween.SetId(this);

            if (down)
            {
                // The particle system is shared by all keys of the same colour, so it is moved to
                // this key's landing spot before playing.
                _particleFX.transform.position = _transform.TransformPoint(_offset);
                _particleFX.Play();
                AudioController.Play(_audioString, _transform);
                keyTween.Append(_transform.DOLocalRotate(new Vector3(5, 0, 0), 0.15f).SetEase(Ease.OutBack));
                if (!byNPC)
                {
                    keyTween.AppendInterval(0.35f);
                }
            }

            if (!down || !byNPC)
            {
                keyTween.Append(_transform.DOLocalRotate(Vector3.zero, 0.25f).SetEase(Ease.OutBack));
            }
        }
    }

    [SerializeField, Header("BeachPiano Shee-eet")]
    private Transform[] _whiteKeys;
    [SerializeField]
    private Vector3 _whiteOffset;
    [SerializeField]
    private ParticleSystem _whiteKeyParticleFXPrefab;
    /// <summary>
    /// One instance per key colour, created in Awake as a child of the piano.
    /// </summary>
    private ParticleSystem _whiteKeyParticleFX;

    [SerializeField, Space(5)]
    private Transform[] _blackKeys;
    [SerializeField]
    private Vector3 _blackOffset;
    [SerializeField]
    private ParticleSystem _blackKeyParticleFXPrefab;
    private ParticleSystem _blackKeyParticleFX;

    private string _baseAudioString = "Floorpiano_";
    /// <summary>
    /// Key i plays _baseAudioString + _noteAudioStrings[i], so the order of the entries must match
    /// the white keys followed by the black keys.
    /// </summary>
    private string[] _noteAudioStrings = {"f", "g", "a", "b", "c", "d", "e", "f#", "g#", "a#", "c#", "d#" };

    private BeachPianoKey[] _pianoKeys;

    /// <summary>
    /// The key each NPC last jumped to, or null when it stands on none.
    /// </summary>
    private Dictionary<IslandNPC, BeachPianoKey> _NPCPrevKey = new Dictionary<IslandNPC, BeachPianoKey>();
    /// <summary>
    /// Tween id of each NPC's jump. It is set to null on removal and regenerated when next needed.
    /// </summary>
    private Dictionary<IslandNPC, string> _NPCTweenIDs = new Dictionary<IslandNPC, string>();

    /// <summary>
    /// Minimum and maximum seconds between jumps; each wait is drawn from this range.
    /// </summary>
    [SerializeField, Space(5)]
    private Vector2 _timeToPressAKeyRange = new Vector2(0.5f, 1.0f);
    /// <summary>
    /// Time.time at which the next jump may start. It is shared by all NPCs, so at most one NPC
    /// starts a jump per expiry.
    /// </summary>
    private float _timeToPressAKey; 

    /// <summary>
    /// Percent chance, tested against Random.Range(0, 100) on each start, that the run plays a
    /// stored melody.
    /// </summary>
    [SerializeField, Range(1.0f, 90.0f), Header("Music Sequences")]
    private float _chanceToPlaySequence;

    [SerializeField]
    private BeachPianoSequence[] _musicSequences;

    private BeachPianoSequence _currentSequence;

    /// <summary>
    /// Position of the next note in _currentSequence.
    /// </summary>
    private int _sequenceIndex = 0;

    protected override void Awake()
    {
        _whiteKeyParticleFX = Instantiate(_whiteKeyParticleFXPrefab, transform.position, transform.rotation, transform);
        _blackKeyParticleFX = Instantiate(_blackKeyParticleFXPrefab, transform.position, transform.rotation, transform);

        int total = _whiteKeys.Length + _blackKeys.Length;

        _pianoKeys = new BeachPianoKey[total];

        for (int i = 0; i < total; i++)
        {
            // White keys come first, then black keys at i minus the white count. For example, with
            // 7 white and 5 black keys, i = 8 maps to _blackKeys[1].
            bool white = i < _whiteKeys.Length;

            Transform t = white ? _whiteKeys[i] : _blackKeys[i - _whiteKeys.Length];
            Interactable interactable = t.gameObject.AddComponent<Interactable>();
            
            Vector3 offset = white ? _whiteOffset : _blackOffset;
            ParticleSystem particleFX = white ? _whiteKeyParticleFX : _blackKeyParticleFX;

            _pianoKeys[i] = new BeachPianoKey(t, interactable, particleFX, offset, _baseAudioString + _noteAudioStrings[i]);
        }

        // The base Awake registers the activity with DataManager.
        base.Awake();
    }

    protected override void UpdateBehaviour(IslandNPC npc, bool added)
    {
        // Creates both dictionary entries up front, so RemoveNPC and Update can index them
        // directly.
        if (!_NPCPrevKey.ContainsKey(npc))
        {
            _NPCPrevKey[npc] = null;
        }
        if (!_NPCTweenIDs.ContainsKey(npc))        
        {
            GenerateTweenID(npc);
        }

        if (_currentPhase != Phase.Unavailable)
        {
            if (added)
            { 
                _NPCPrevKey[npc] = null;
                // The jumps move the transform with tweens, so the navigation agent is switched
                // off to keep it from driving the position.
                npc.Movement.Agent.enabled = false;
                if (_connectedNPCs.Count == 1)
                {
                    // The first NPC starts the run. The second NPC marks the piano unavailable so
                    // no more are sent.
                    StartRunningActivity();
                }
                else if (_connectedNPCs.Count == 2)
                {
                    SetAvailable(false);
                }
            }
            else
            {
                RemoveNPC(npc);
 
                if (_connectedNPCs.Count < 2)
                {
                    SetAvailable(true);
                }
                
                // When the last NPC leaves, the run ends. StopActivity then releases every key and
                // reopens the piano.
                if (_connectedNPCs.Count == 0)
                {
                    StopActivity();
                }

                base.UpdateBehaviour(npc, added);
            }
        }
        else
        {
            // This branch runs for an NPC leaving while the piano is unavailable, and for any NPC
            // arriving while it is unavailable. In both cases its key and tween are released, and
            // the piano reopens below two NPCs.
            RemoveNPC(npc);
            if (_connectedNPCs.Count < 2)
            {
                SetAvailable(true);
            }
            base.UpdateBehaviour(npc, added);
        }
    }

    private void GenerateTweenID(IslandNPC npc)
    {
        // Combines the GameObject name with a random integer in [0, 900). For example, an NPC
        // named "Npc" may get "BP_Npc_412".
        _NPCTweenIDs[npc] = string.Format("BP_{0}_{1}", npc.gameObject.name,UnityEngine.Random.Range(0, 900));
    }

    /// <summary>
    /// Frees the NPC's key, completes its running jump at once, and clears its id so Update
    /// regenerates one.
    /// </summary>
    private void RemoveNPC(IslandNPC npc)
    {
        if (_NPCPrevKey[npc] != null)
        {
            _NPCPrevKey[npc].JumpedOn(false);
        }
        _NPCPrevKey[npc] = null;
        DOTween.Kill(_NPCTweenIDs[npc], true);
        _NPCTweenIDs[npc] = null;
        npc.Animation.Jumping(false);
    }

    public override void StartRunningActivity()
    {
        // A melody is only chosen here. It then plays to its end, or until the run is restarted.
        if (Random.Range(0f, 100f) < _chanceToPlaySequence)
        {
            _currentSequence = _musicSequences[Random.Range(0, _musicSequences.Length)];
            _sequenceIndex = 0;
            Debug.Log("<color=yellow><B>︵(╯°□°)╯ ♪♬ BeachPiano</B></color>: Playing " + _currentSequence.name);
        }
        base.StartRunningActivity();
    }

    protected override void Update()
    {
        if (_connectedNPCs.Count > 0 && Time.time > _timeToPressAKey)
        {
            // A random connected NPC is chosen.
            IslandNPC npc = _connectedNPCs[Random.Range(0, _connectedNPCs.Count)];
            // A cleared id is regenerated. If the NPC is still mid-jump, the frame is skipped
            // without resetting the timer, so another NPC may be picked on the next frame.
            if (_NPCTweenIDs[npc] == null)
            {
                GenerateTweenID(npc);
            }
            else if (DOTween.IsTweening(_NPCTweenIDs[npc]))
            {
                return;
            }

            BeachPianoKey nextKey;

            float pressKeyTime = _timeToPressAKeyRange.RandomRange();

            if (_currentSequence != null)
            {
                // Notes are cast to int to index _pianoKeys, so the note values must follow the
                // white-then-black key order.
                nextKey = _pianoKeys[(int)_currentSequence.Sequence[_sequenceIndex]];
                // If another NPC stands on the needed key, the note is retried on a later frame
                // without advancing. The NPC's own key counts as free, so repeated notes work.
                if (_NPCPrevKey[npc] != nextKey && nextKey.Occupied)
                {
                    return;
                }
                _sequenceIndex++;
                // After the last note, play goes back to random keys after one extra second of
                // pause.
                if (_sequenceIndex >= _currentSequence.Sequence.Length)
                {
                    _currentSequence = null;
                    pressKeyTime += 1.0f;
                }
            }
            else
            {
                nextKey = _pianoKeys[Random.Range(0, _pianoKeys.Length)];
                // Draws again until the key is free or is the one the NPC already stands on.
                while (_NPCPrevKey[npc] != nextKey && nextKey.Occupied)
                {
                    nextKey = _pianoKeys[Random.Range(0, _pianoKeys.Length)];
                }
            }

            _timeToPressAKey = Time.time + pressKeyTime;

            // Raises the key being left before the new jump starts.
            if (_NPCPrevKey[npc] != null)
            {
                _NPCPrevKey[npc].JumpedOn(false);
            }

            DOTween.Kill(_NPCTweenIDs[npc], true);
            Sequence npcTween = DOTween.Sequence();
            npcTween.SetId(_NPCTweenIDs[npc]);

            Vector3 jumpPosition = nextKey.GetJumpPosition();
            float dist = Vector3.Distance(jumpPosition, npc.transform.position);
            // For example, at 4 units jumpTime is clamp(0.4) = 0.5 s and jumpPower is clamp(2) =
            // 1.0. At 8 units the time is 0.8 s.
            float jumpTime = Mathf.Clamp(dist / 10, 0.5f, 1.0f);
            float jumpPower = Mathf.Clamp(dist / 2, 0.5f, 1.0f);

            npc.Animation.Jumping(true);
            npcTween.Append(npc.transform.DOJump(jumpPosition, jumpPower, 1, jumpTime));

            // Flattened to the NPC's height. A target straight above or below gives zero, and
            // turning is skipped.
            Vector3 npcDirection = jumpPosition.ReplaceY(npc.transform.position.y) - npc.transform.position;
            if (npcDirection != Vector3.zero)
            {
                // Turns only about Y, in parallel with the jump, over its first half.
                npcTween.Join(npc.transform.DOLookAt(jumpPosition, jumpTime * 0.5f, AxisConstraint.Y));
            }

            // The key goes down at 90% of the jump, just before landing; for example, 0.72 s into
            // a 0.8 s jump.
            npcTween.InsertCallback(jumpTime * 0.9f, () =>
            {
                nextKey.JumpedOn(true);
            });
            npcTween.AppendCallback(() =>
            {
                npc.Animation.Jumping(false);
            });

            // Recorded at once, so the next jump or a removal releases this key.
            _NPCPrevKey[npc] = nextKey;
        }
        base.Update();
    }

    protected override void StopActivity()
    {
        foreach (BeachPianoKey key in _pianoKeys)
        {
            // Raises every key, including any still held down by an NPC.
            key.JumpedOn(false);
        }
        base.StopActivity();
        // The base StopActivity marks the activity unavailable, so this reopens the piano
        // afterwards.
        SetAvailable(true);
    }

}
