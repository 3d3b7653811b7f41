/*
 * Turns a floor area into a piano played by island NPCs standing on it. Awake caches every
 * IslandNPC present at that time. Each frame, NPCs within _activityRange are tracked, and a short
 * downward ray from each one hits the piano collider; the texture U coordinate picks a key. A key
 * sounds only when it differs from the last key logged for that NPC, so standing still plays one
 * note, and each played key raises OnPlayKey.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FloorPiano : MonoBehaviour
{
    [SerializeField]
    private Collider _pianoCollider;
    [SerializeField]
    private int _keyAmount = 28;
    [SerializeField]
    private int _soundAmount = 8;
    [SerializeField]
    private float _activityRange = 1f;
    [SerializeField]
    private ParticleSystem _particleSystem;

    private List<Transform> _activePlayers;
    private Dictionary<Transform, int> _keyLogger = new Dictionary<Transform, int>();
    private Transform[] _islandNPCs;

    public event Action<int> OnPlayKey;

    private void Awake()
    {
        _activePlayers = new List<Transform>();
        _keyLogger = new Dictionary<Transform, int>();

        // The collider's renderer is hidden; only its shape and UVs are used.
        _pianoCollider.GetComponent<Renderer>().enabled = false;

        IslandNPC[] npcs = FindObjectsOfType<IslandNPC>();
        _islandNPCs = new Transform[npcs.Length];
        for (int i = 0; i < npcs.Length; i++)
        {
            _islandNPCs[i] = npcs[i].transform;
        }
    }
    
    private void OnDestroy()
    {
        OnPlayKey = null;
    }

    private void Update()
    {
        UpdateActivePlayers();

        if (_activePlayers.Count == 0)
            return;

        for (int i = 0; i < _activePlayers.Count; i++)
        {
            RaycastHit hit;
            if (Raycast(_activePlayers[i], out hit))
            {
                PlayKeyByHit(_activePlayers[i], hit);
            }
        }
    }

    public bool Raycast(Transform t, out RaycastHit hit, float distance = 1f)
    {
        Ray ray = new Ray(t.position, Vector3.down);

        return _pianoCollider.Raycast(ray, out hit, distance);
    }

    public void PlayKeyByHit(Transform t, RaycastHit hit)
    {
        // With 28 keys, a hit at U 0.5 gives key 14.
        int key = Mathf.FloorToInt(hit.textureCoord.x * _keyAmount);

        int lastKey;
        if (!_keyLogger.TryGetValue(t, out lastKey) || lastKey != key)
        {
            PlayKey(t, key);
        }
    }

    private void PlayKey(Transform t, int key)
    {
        _keyLogger[t] = key;

        // Keys wrap over the sound set: key 14 with 8 sounds gives 14 % 8 + 1 = 7, so piano_note_7
        // plays.
        int soundEffect = key % _soundAmount + 1;
        AudioController.Play("piano_note_" + soundEffect, t.position);
        _particleSystem.transform.position = t.position;
        _particleSystem.Play();;

        OnPlayKey?.Invoke(key);
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, _activityRange);
    }

    private void UpdateActivePlayers()
    {
        for (int i = 0; i < _islandNPCs.Length; i++)
        {
            Transform t = _islandNPCs[i];
            if (Vector3.Distance(t.position, transform.position) < _activityRange)
            {
                if (!_activePlayers.Contains(t))
                {
                    _activePlayers.Add(t);
                    // Entering range resets the log to -1, so the first key touched always plays;
                    // leaving range keeps the old entry.
                    _keyLogger[t] = -1;
                }
            }
            else
            {
                if (_activePlayers.Contains(t))
                {
                    _activePlayers.Remove(t);
                }
            }
        }
    }
}
