/*
 * A rails ride that keeps speeding up, with an extra particle system that emits only from start to
 * stop.
 */
using UnityEngine;

public class SlideActivity : OnRailsActivity
{
	[SerializeField, Space]
	private float _speedIncrease;
	[SerializeField]
	private ParticleSystem _particles;

	protected override void Update()
	{
		base.Update();

		if(_path.tween == null)
			return;

		// The time scale grows by _speedIncrease per second; for example, 0.5 lifts it from 1 to 3
		// after 4 s.
		_path.tween.timeScale += _speedIncrease * Time.deltaTime;
	}

	protected override void StartRailsActivity(IslandNPC npc)
	{
		base.StartRailsActivity(npc);

		_path.tween.timeScale = 1;

		var emission = _particles.emission;
		emission.enabled = true;
	}

	protected override void StopRailsActivity()
	{
		base.StopRailsActivity();

		var emission = _particles.emission;
		emission.enabled = false;
	}
}
