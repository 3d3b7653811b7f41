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
		float num = 2f;
		for (int i = 0; i < _hatTypeSettings.Length; i++)
		{
			Vector3 position = Vector3.zero;
			Quaternion rotation = Quaternion.identity;
			position = _tempSpawnPoint.position + new Vector3(Random.Range(0f - num, num), 0f, Random.Range(0f - num, num));
			rotation = Quaternion.Euler(0f, Random.Range(0f, 360f), 0f);
			GameObject obj = Object.Instantiate(_hatPrefab, position, rotation);
			obj.transform.parent = base.transform;
			obj.GetComponent<HatSystem>().HatTypeSettings = _hatTypeSettings[i];
			obj.name = _hatTypeSettings[i].HatDefault.name;
		}
	}
}
