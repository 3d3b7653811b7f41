/*
 * Draws attention to interactables from time to time with sparkle particles taken from a fixed
 * pool. Start fills a pool of ten inactive sparkle systems. When the scheduled time has passed and
 * the pool is not empty, Update picks a random interactable of the configured mode from
 * DataManager and, if it has no active sparkle, takes one from the pool. A coroutine parents the
 * sparkle to the interactable and plays it for one to five seconds, then returns it to the pool
 * and clears the dictionary entry.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Temple.Extensions;

public class InteractablePreviews : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem _sparklePrefab;
    private List<ParticleSystem> _sparkleParticleSystems;
    [SerializeField]
    private Vector2 _sparkleTimeRange = new Vector2(1f, 5f);
    private Dictionary<Interactable, ParticleSystem> _interactablesDict = new Dictionary<Interactable, ParticleSystem>();
    private Interactable[] _interactables;
    private float _sparkleTime;
    private int _poolsize = 10;
    [SerializeField]
    private DataManager.InteractableMode _interactableMode;

    void Start()
    {
        _sparkleParticleSystems = new List<ParticleSystem>();
        for (int i = 0; i < _poolsize; i++)
        {
            var sparkleSystem = Instantiate(_sparklePrefab);
            sparkleSystem.gameObject.SetActive(false);
            sparkleSystem.transform.parent = this.transform;
            _sparkleParticleSystems.Add(sparkleSystem);
        }
    }

    void Update()
    {
        // The next time is rescheduled only when a sparkle is assigned, so picking an interactable
        // that already sparkles retries on the next frame.
        if(Time.time > _sparkleTime && _sparkleParticleSystems.Count > 0) {
            // Get Interactable items
            _interactables = MonoSingleton<DataManager>.Instance.GetInteractables(_interactableMode);
            int chosenInteractable = Random.Range(0, _interactables.Length);
            Interactable targetInteractable = _interactables[chosenInteractable];

            // Do stuff with Interactable
            if (!_interactablesDict.ContainsKey(targetInteractable) || _interactablesDict[targetInteractable] == null)
            {
                ParticleSystem sparkleSystem = _sparkleParticleSystems[0];
                _sparkleParticleSystems.RemoveAt(0);
                _interactablesDict[targetInteractable] = sparkleSystem;
                StartCoroutine(AssignSparklesCoroutine(targetInteractable, sparkleSystem));
                _sparkleTime = Time.time + _sparkleTimeRange.RandomRange();
            }
        }
    }

    IEnumerator AssignSparklesCoroutine(Interactable i, ParticleSystem p)
    {
        p.transform.parent = i.transform;
        // Zero local position and rotation place the sparkle at the interactable's origin.
        p.transform.localPosition = p.transform.localEulerAngles = Vector3.zero;
        p.transform.localScale = Vector3.one;
        p.gameObject.SetActive(true);
        ParticleSystem.EmissionModule mod = p.emission;
        mod.enabled = true;
        p.Play();
        yield return new WaitForSeconds(Random.Range(1f, 5f));
        PoolParticleSystem(p);
        _interactablesDict[i] = null;
    }

    void PoolParticleSystem(ParticleSystem p)
    {
        // The Contains check stops a system from entering the pool twice.
        if (!_sparkleParticleSystems.Contains(p))
        {
            _sparkleParticleSystems.Add(p);
            p.Stop();
            p.transform.parent = this.transform;
        }

    }
}
