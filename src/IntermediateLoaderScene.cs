/*
 * Resumes a SceneLoader request after killing all tweens, collecting garbage, waiting a frame and
 * unloading unused assets.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class IntermediateLoaderScene : MonoBehaviour
{
	public static SceneLoader ScenesToLoad;

	private IEnumerator Start()
	{
		if (null == ScenesToLoad)
		{
			yield break;
		}
		
		DOTween.KillAll();
		System.GC.Collect();
		yield return null;
		Resources.UnloadUnusedAssets();

		ScenesToLoad.OnLoaderSceneLoaded();
		ScenesToLoad = null;
	}
}
