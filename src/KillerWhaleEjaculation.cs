/*
 * Queues NPCs released over water and plays a sequence that returns them to shore. The whale
 * surfaces between the first victim's shore point and the water, launches each queued NPC from a
 * hole on its graphic toward the shore, then submerges. One coroutine runs at a time; victims
 * added while it runs wait in the queue for a new run, which starts one second after the submerge
 * ends. Only the first instance becomes Instance, and later ones destroy their own component.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class KillerWhaleEjaculation : MonoBehaviour
{
	public static KillerWhaleEjaculation Instance;
	private List<WhaleVictim> _queuedVictims;
	[System.Serializable]
	public class WhaleVictim
	{
		public WhaleVictim(NPCAttachment npc, Vector3 groundPosition, Vector3 waterPosition)
		{
			NPC = npc;
			GroundPosition = groundPosition;
			WaterPosition = waterPosition;
		}
		public NPCAttachment NPC { get; set; }
		public Vector3 GroundPosition { get; set; }
		public Vector3 WaterPosition { get; set; }
	}

	[SerializeField]
	private float _distanceFromShore = 0;

	[SerializeField]
	private Animator _animator = null;
	[SerializeField]
	private AnimationClip _surfaceClip = null;
	[SerializeField]
	private AnimationClip _submergeClip = null;

	[SerializeField]
	private Transform _graphic = null;
	[SerializeField]
	private Vector3 _holeOffset = Vector3.zero;
	private Vector3 _whalePosition = Vector3.zero;
	private Vector3 _landPosition = Vector3.zero;

	[SerializeField]
	private Vector3 _punchScale = new Vector3();

	[SerializeField]
	[Header("Particoolz")]
	private ParticleSystem _surfaceParticleSystem = null;
	[SerializeField]
	private ParticleSystem _rippleParticleSystem = null;
	[SerializeField]
	private ParticleSystem _blowParticleSystem = null;
	[SerializeField]
	private ParticleSystem _submergeParticleSystem = null;

	[SerializeField]
	[Header("Timings")]
	private float _delayStart = 0.5f;
	[SerializeField]
	private float _delayBetweenVictims = 0.25f;
	[SerializeField]
	private float _delayEnd = 0.5f;

	private Coroutine _appearCoroutine = null;

	//--------------------------------------------------------------------------
	private void Awake()
	{
		if(Instance == null)
		{
			Instance = this;
		}
		else
		{
			// Destroy(this) removes only this component, not its GameObject.
			Destroy(this);
		}
		_queuedVictims = new List<WhaleVictim>();
	}

	//--------------------------------------------------------------------------
	public void AddVictim(NPCAttachment npc, Vector3 groundPosition, Vector3 waterPosition)
	{
		WhaleVictim newVictim = new WhaleVictim(npc, groundPosition, waterPosition);
		_queuedVictims.Add(newVictim);

		// A new run starts only when none is in progress; otherwise the victim waits in the queue
		// for the next round.
		if(_appearCoroutine == null)
		{
			_appearCoroutine = StartCoroutine(AppearCoroutine());			
		}
	}
 
	//--------------------------------------------------------------------------
	private IEnumerator AppearCoroutine()
	{
		if(_queuedVictims.Count == 0)
		{
			StopCoroutine(_appearCoroutine);
			_appearCoroutine = null;
		}

		// The queue is copied and then cleared, so AddVictim calls made during this run collect
		// for the following round.
		WhaleVictim[] victims = _queuedVictims.ToArray();
		_queuedVictims.Clear();

		///* VARIABLES */

		Vector3 groundPos = victims[0].GroundPosition;
		NavMeshHit hit;
		// The first victim's ground position is moved to the nearest navmesh point within 100
		// units, or kept as it is if none is found.
		if(NavMesh.SamplePosition(groundPos, out hit, 100, NavMesh.AllAreas))
		{
			groundPos = hit.position;
		}

		Vector3 waterPos = victims[0].WaterPosition.ReplaceY(0);
		// Places the whale at height zero, _distanceFromShore units out from the ground point
		// along the flat direction toward the water. Example: ground (0,y,0), water (10,_,0) and a
		// distance of 3 give (3,0,0). The whale then faces the shore at its own height so that it
		// doesn't tilt.
		transform.position = groundPos.ReplaceY(0) + (waterPos - groundPos.ReplaceY(0)).normalized * _distanceFromShore;
		transform.LookAt(groundPos.ReplaceY(transform.position.y));
		AudioController.Play("KillerWhale_Surface", transform.position, null);
		
		/* SURFACE ANIMATION */

		_animator.SetBool("bAppear", true);
		if(_surfaceParticleSystem != null)
		{
			_surfaceParticleSystem.Play();
		}
		if(_rippleParticleSystem != null)
		{
			_rippleParticleSystem.Play();
		}

		yield return new WaitForSeconds(_surfaceClip.length + _delayStart);

		// The hole position is computed once, after surfacing, so every victim launches from the
		// same point even while the punch scale changes the graphic.
		Vector3 holePos = _graphic.TransformPoint(_holeOffset);

		foreach(WhaleVictim victim in victims)
		{
			/* SHOOT NPC */

			victim.NPC.LaunchFromWhale(holePos, groundPos);
			AudioController.Play("KillerWhale_Pop", holePos, null);
			// Completes any unfinished punch from the previous victim so the scales don't stack.
			DOTween.Kill(this, true);
			_graphic.DOPunchScale(_punchScale, 0.5f, 10).SetId(this);
			if(_blowParticleSystem != null)
			{
				_blowParticleSystem.Play();
			}

			yield return new WaitForSeconds(_delayBetweenVictims);
		}

		yield return new WaitForSeconds(_delayEnd);

		/* SUBMERGE HEAD ACTION */

		if(_rippleParticleSystem != null)
		{
			_rippleParticleSystem.Stop();
		}

		AudioController.Play("KillerWhale_Submerge", transform.position, null);
		_animator.SetBool("bAppear", false);
		if(_submergeParticleSystem != null)
		{
			_submergeParticleSystem.Play();
		}

		yield return new WaitForSeconds(_submergeClip.length);

		//---

		if(_queuedVictims.Count > 0)
		{
			yield return new WaitForSeconds(1);
			_appearCoroutine = StartCoroutine(AppearCoroutine());
		}
		else
		{
			_appearCoroutine = null;
		}
	}

	private void OnDrawGizmos()
	{
		Gizmos.DrawWireSphere(_graphic.TransformPoint(_holeOffset), 0.2f);
	}
}
