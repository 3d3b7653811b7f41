/*
 * Turns this object to face a changing target once an AR layer becomes available. The AR callback
 * stores the layer and enables the component. Each Update then rotates toward the current target
 * and, when the random look time runs out, picks a new one. NPCs busy with a listed priority
 * activity win over everything else. Otherwise a different entry is drawn from a list built once
 * from the user camera and the IslandNPCs found at that time.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CelestialBodyNPC : MonoBehaviour
{
	[SerializeField]
	private LooseInstanceARLayer _arController;

	[SerializeField]
	private float _lookTimeMin;
	[SerializeField]
	private float _lookTimeMax;
	[SerializeField]
	private float _lookSpeed;

	[SerializeField]
	private IslandActivity[] prioActivities;

	private float _lookTime;
	private Transform _target;

	private IslandNPC[] _islandNPCs;
	private List<Transform> _targets;
	private ARLayer _arLayer;

	private void Start()
	{
		enabled = false;
		_arController.OnInstanceAvailable(OnARControllerAvailable);
	}

	private void OnARControllerAvailable(ARLayer arLayer)
	{
		_arLayer = arLayer;

		SetNewTarget();
		enabled = true;
	}

	private void SetNewTarget()
	{
		SetTargets();

		_lookTime = Random.Range(_lookTimeMin, _lookTimeMax);

		List<IslandNPC> prioNPCs = new List<IslandNPC>();
		foreach (IslandNPC npc in _islandNPCs)
		{
			if (prioActivities.Contains(npc.CurrentActivity))
			{
				prioNPCs.Add(npc);
			}
		}

		if (prioNPCs.Count > 0)
		{
			_target = prioNPCs[Random.Range(0, prioNPCs.Count)].transform;
			return;
		}

		Transform oldTarget = _target;
		// Redraws until the pick differs from the previous target, but only while another choice
		// exists, so a list holding nothing else cannot loop forever.
		while (_target == oldTarget && _targets.Any(t => t != oldTarget))
		{
			_target = _targets[Random.Range(0, _targets.Count)];
		}
	}

	private void SetTargets()
	{
		if (_targets == null)
		{
			_targets = new List<Transform>();
			// Adding the camera four times weights the random draw toward it: with 6 NPCs it is
			// picked 4 times in 10.
			_targets.Add(_arLayer.UserCamera.transform);
			_targets.Add(_arLayer.UserCamera.transform);
			_targets.Add(_arLayer.UserCamera.transform);
			_targets.Add(_arLayer.UserCamera.transform);

			_islandNPCs = FindObjectsOfType<IslandNPC>();
			foreach (IslandNPC npc in _islandNPCs)
			{
				_targets.Add(npc.transform);
			}
		}
	}

	private void Update()
	{
		if (_target == null)
		{
			return;
		}

		var dir = _target.position - transform.position;
		transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(dir.normalized), Time.deltaTime * _lookSpeed);

		_lookTime -= Time.deltaTime;
		if (_lookTime <= 0)
		{
			SetNewTarget();
		}
	}
}
