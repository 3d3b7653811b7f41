/*
 * Removes its object when play starts and keeps the object's tag in step with _excludeFromBuild
 * whenever inspector values change.
 */
using UnityEngine;

// Works together with the EditorOnly tag (PackageBuilder listens for this tag and then excludes the object from the build)
public class SceneEditOnly : MonoBehaviour
{
	[SerializeField]
	private bool _destroyOnPlay = true;
	[SerializeField]
	private bool _excludeFromBuild = true;

	private void Awake()
	{
		if (_destroyOnPlay)
			Destroy(gameObject);
	}

	private void OnValidate()
	{
		if(_excludeFromBuild && gameObject.tag != "EditorOnly")
		{
			gameObject.tag = "EditorOnly";
		}
		else if(!_excludeFromBuild && gameObject.tag == "EditorOnly")
		{
			// Only an EditorOnly tag is reset, so other tags survive clearing the flag.
			gameObject.tag = "Untagged";
		}
	}
}
