/*
 * Plays one-shot particle effects at given positions through a static Instance. Each effect is
 * instantiated under this object, set to destroy itself when it stops, and played. The vanish and
 * splash effects also play a named sound. Awake keeps only the first instance and spawns each
 * ambient prefab once as a child.
 */
using UnityEngine;

public class EffectsController : MonoBehaviour
{
	public static EffectsController Instance;

	[SerializeField]
	private ParticleSystem _waterSpashPrefab;

	[SerializeField]
	private ParticleSystem _vanishPoofPrefab;

	[SerializeField]
	private ParticleSystem _sparklyStuffPrefab;

	[SerializeField]
	[Header("Ambient stuff")]
	private ParticleSystem[] _ambientPrefabs;

	private void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
		}
		else
		{
			// Only this component is destroyed, not its GameObject. Returning early stops
			// duplicates from spawning ambient effects again.
			Object.Destroy(this);
			return;
		}
		if (_ambientPrefabs.Length > 0)
		{
			foreach (ParticleSystem prefab in _ambientPrefabs)
			{
				Object.Instantiate(prefab, transform);
			}
		}
	}

	private void InstantiateParticleSystem(ParticleSystem prefab, Vector3 position, Quaternion rotation)
	{
		ParticleSystem particleSystem = Object.Instantiate(prefab, position, rotation, transform);
		ParticleSystem.MainModule main = particleSystem.main;
		main.stopAction = ParticleSystemStopAction.Destroy;
		// Play is called only if the prefab has not already started playing on its own.
		if (!particleSystem.isPlaying)
		{
			particleSystem.Play();
		}
	}

	public void DoVanishPoof(Vector3 position, Quaternion rotation)
	{
		InstantiateParticleSystem(_vanishPoofPrefab, position, rotation);
		AudioController.Play("VanishPoof", position);
	}

	public void DoWaterSplash(Vector3 position, Quaternion rotation)
	{
		InstantiateParticleSystem(_waterSpashPrefab, position, rotation);
		AudioController.Play("WaterSplash", position);
	}

	public void DoSparklyStuff(Vector3 position, Quaternion rotation)
	{
		InstantiateParticleSystem(_sparklyStuffPrefab, position, rotation);
	}
}
