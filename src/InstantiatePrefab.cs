/*
 * Clones a prefab under a chosen parent when the object wakes, optionally moving the clone to its
 * parent's origin.
 */
using UnityEngine;

// This script is used in the Unity 2018_3_14 and up versions of the Presentation packages
// (everything that uses an iPhoneX as main test device)
// It instantiates the gameobject on Awake which makes it easier to edit via script

public class InstantiatePrefab : MonoBehaviour
{
	[SerializeField]
	private GameObject _prefab;
	[SerializeField]
	private Transform _parent;
	[SerializeField]
	private bool _localPositionZero;

	private void Awake()
	{
		// Unity calls Awake even on a disabled component, so this makes a disabled component skip
		// the clone.
		if (!enabled)
			return;

		if (_prefab)
		{
			var go = Object.Instantiate(_prefab, Vector3.zero, Quaternion.identity, _parent);
			if (_localPositionZero)
				Helpers.SetLocalPositionZero(go.transform);
		}
	}

	private void Start()
	{
	}
}
