/*
 * In Awake, spawns one hat per settings entry at a random spot within 2 units on X and Z around
 * the spawn point, with a random yaw. Each hat gets its settings and is named after that entry's
 * default hat.
 */
using UnityEngine;

public class HatSpawner : MonoBehaviour
{
	[SerializeField]
	private HatTypeSettings[] _hatTypeSettings;

	[SerializeField]
	private GameObject _hatPrefab;

	[SerializeField]
	private Transform _tempSpawnPoint;

	private void Awake()
	{
		float spread = 2f;
		for (int i = 0; i < _hatTypeSettings.Length; i++)
		{
			Vector3 position = _tempSpawnPoint.position + new Vector3(Random.Range(-spread, spread), 0f, Random.Range(-spread, spread));
			Quaternion rotation = Quaternion.Euler(0f, Random.Range(0f, 360f), 0f);
			GameObject hat = Object.Instantiate(_hatPrefab, position, rotation);
			// Assigning parent after instantiation keeps the hat's world position.
			hat.transform.parent = transform;
			hat.GetComponent<HatSystem>().HatTypeSettings = _hatTypeSettings[i];
			hat.name = _hatTypeSettings[i].HatDefault.name;
		}
	}
}
