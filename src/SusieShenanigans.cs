/*
 * Lets the Susie NPC cast a spell on a nearby NPC. Update starts one coroutine once both NPCs are
 * heading to or doing an activity, the cooldown has passed and a random roll succeeds. The
 * coroutine locks both NPCs facing each other, shows the wand, plays ring and cloud effects, lifts
 * the target, runs one randomly chosen Shenanigan and lowers the target again. _isShenaniganing
 * blocks new starts while it runs, and _previousTarget with _previousTime keep the same NPC from
 * being picked again too soon.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class SusieShenanigans : MonoBehaviour
{
	[Header("Settings")]
	[SerializeField, Range(0, 1)]
	private float _shenaniganChance;
	[SerializeField]
	private float _timeBetweenShenanigans;
	[SerializeField]
	private float _timeBetweenSameTarget;
	[SerializeField, Range(0, 10)]
	private float _shenaniganRange;

	[Space(8)]
	[SerializeField]
	private float _tensionWaitTime;
	[SerializeField]
	private float _floatHeight;
	[SerializeField]
	private float _floatIntoAirTime;

	[Space(8)]
	[SerializeField]
	private IslandNPC[] _targetableNPCs;

	[SerializeField]
	[Header("References")]
	private Shenanigan[] _shenanigans;
	[SerializeField]
	private Transform _magicWand;
	[SerializeField]
	private ParticleSystem _magicRing;
	[SerializeField]
	private ParticleSystem _magicCloud;

	private IslandNPC _susieNPC;
	private bool _isShenaniganing;
	private IslandNPC _previousTarget;
	private float _previousTime;

	private void Awake()
	{
		_susieNPC = GetComponent<IslandNPC>();

		// Unparented so its world position can be set at the target without following Susie.
		_magicRing.transform.SetParent(null);

		ParticleSystem.EmissionModule emission = _magicCloud.emission;
		emission.enabled = false;

		_magicWand.gameObject.SetActive(false);
	}

	private void Update()
	{
		if (_isShenaniganing)
		{
			return;
		}

		if (_susieNPC.CurrentState != IslandNPC.State.GoToActivity
			&& _susieNPC.CurrentState != IslandNPC.State.ActivityBehaviour)
		{
			return;
		}

		// Measured in unscaled real time. _previousTime starts at zero, so the first attempt waits
		// only until startup time passes _timeBetweenShenanigans.
		float timeSince = Time.realtimeSinceStartup - _previousTime;
		if (!(timeSince >= _timeBetweenShenanigans))
		{
			return;
		}

		// Compared squared to avoid a square root: a range of 3 lets squared distances up to 9
		// pass.
		float sqrShenaniganRange = _shenaniganRange * _shenaniganRange;

		foreach (IslandNPC npc in _targetableNPCs)
		{
			if (npc == _susieNPC)
			{
				continue;
			}

			if (!npc.gameObject.activeInHierarchy)
			{
				continue;
			}

			if (npc.CurrentState != IslandNPC.State.GoToActivity
				&& npc.CurrentState != IslandNPC.State.ActivityBehaviour)
			{
				continue;
			}

			if (timeSince < _timeBetweenSameTarget && npc == _previousTarget)
			{
				continue;
			}

			float sqrDist = Vector3.SqrMagnitude(transform.position - npc.transform.position);
			if (sqrDist > sqrShenaniganRange)
			{
				continue;
			}

			// Each candidate in range gets its own roll, so with a chance of 0.25 about three in
			// four are skipped. The first one that passes ends the loop, so earlier array entries
			// are tried first.
			if (Random.value > _shenaniganChance)
			{
				continue;
			}

			StartCoroutine(DoShenanigan(npc));
			break;
		}
	}

	private IEnumerator DoShenanigan(IslandNPC target)
	{
		_isShenaniganing = true;
		_previousTarget = target;

		Transform hand = _susieNPC.HandRight;

		_magicWand.SetParent(hand);
		_magicWand.localPosition = new Vector3(0.061f, 0.065f, -0.268f);
		_magicWand.localEulerAngles = new Vector3(0, 180f, 0f);
		_magicWand.gameObject.SetActive(true);
		_magicWand.localScale = Vector3.zero;

		_magicWand.DOScale(1f, 0.15f).SetId(this);

		LockNPC(_susieNPC, target);
		LockNPC(target, _susieNPC);

		target.Animation.Wave();

		yield return new WaitForSeconds(_tensionWaitTime);

		_susieNPC.Animation.WaveWand();

		_magicRing.transform.position = target.transform.position;
		_magicRing.Play();

		yield return new WaitForSeconds(0.3f);

		ParticleSystem.EmissionModule emission = _magicCloud.emission;
		emission.enabled = true;
		_magicCloud.transform.parent = _magicWand;
		_magicCloud.transform.localPosition = new Vector3(0, 0, 0);

		yield return new WaitForSeconds(0.3f);

		_magicCloud.transform.parent = target.transform;
		_magicCloud.transform.DOLocalMove(new Vector3(0, 0.5f, 0), 0.5f).SetId(this);

		yield return new WaitForSeconds(0.8f);

		target.GotGrabbed();

		Vector3 npcStartPos = target.transform.position;
		target.transform.DOMoveY(npcStartPos.y + _floatHeight, _floatIntoAirTime).SetId(this);

		yield return new WaitForSeconds(_floatIntoAirTime);

		_susieNPC.Animation.Wave();

		// Susie is released 2.5 seconds later, while the target is still floating and the
		// shenanigan may still be running.
		DOVirtual.DelayedCall(2.5f, delegate
		{
			ReleaseNPC(_susieNPC);
			_susieNPC.GoToRandomActivity();

			_magicWand.DOScale(0f, 0.15f).OnComplete(delegate
			{
				_magicWand.gameObject.SetActive(false);
			});
		}).SetId(this);


		bool hatChangeIsSafe = true;

		// With a hat as the only choice and a hatted target, the loop below could never pick
		// anything, so the shenanigan is skipped and the target is only lifted and lowered.
		if (_shenanigans.Length == 1 && _shenanigans[0] is HatShenanigan)
		{
			Debug.LogWarning("Using only the hat shenanigan can cause an infinite while loop!");

			if (target.Wearables.CurrentHat != null)
			{
				hatChangeIsSafe = false;
			}
		}

		if (hatChangeIsSafe)
		{
			Shenanigan shenanigan = null;
			while (shenanigan == null)
			{
				Shenanigan tempShenanigan = _shenanigans[Random.Range(0, _shenanigans.Length)];
				if (tempShenanigan is HatShenanigan && target.Wearables.CurrentHat != null)
				{
					continue;
				}
			
				shenanigan = tempShenanigan;
			}

			yield return StartCoroutine(shenanigan.Play(_susieNPC, target));
		}

		// The busy flag and cooldown are reset as soon as lowering starts, not when it finishes.
		// The cloud emission is switched off once the target lands.
		target.transform.DOMoveY(npcStartPos.y, _floatIntoAirTime).OnComplete(delegate
		{
			ReleaseNPC(target);
			target.GotReleasedAfterSusie();

			emission.enabled = false;
		}).SetId(this);

		_isShenaniganing = false;
		_previousTime = Time.realtimeSinceStartup;
	}

	private void LockNPC(IslandNPC npc, IslandNPC target)
	{
		npc.Pause();
		npc.Interactable.GrabbableAllowed(false);

		npc.Animation.LookAt.LookAtNPC(target, false);
		npc.Animation.LookAt.Lock(true);
		// Also stops coroutines running on the NPC itself; ReleaseNPC does not restart them.
		npc.StopAllCoroutines();
	}

	private void ReleaseNPC(IslandNPC npc)
	{
		npc.Resume();
		npc.Animation.LookAt.Lock(false);
		npc.Interactable.GrabbableAllowed(true);
	}
}
