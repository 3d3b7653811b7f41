/*
 * Turns emission of an optional foot-puff particle system on or off; a missing system is ignored.
 */
using UnityEngine;

public class NPCParticleEffects : MonoBehaviour
{
	[SerializeField] private ParticleSystem _footPuffs;

	public void SetFootPuffs(bool enabled)
	{
		if (_footPuffs == null)
			return;

		ParticleSystem.EmissionModule partEmit = _footPuffs.emission;
		partEmit.enabled = enabled;
	}
}
