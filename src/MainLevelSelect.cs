/*
 * Gives each child button of the container the scene at the same build index to load and shows its
 * path as the label. Children past the build scene count are hidden.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainLevelSelect : MonoBehaviour
{
	[SerializeField] Transform _container;

	void Start()
	{
		for (int i = 0; i < _container.childCount; ++i)
		{
			if (i < SceneManager.sceneCountInBuildSettings)
			{
				var scene = SceneUtility.GetScenePathByBuildIndex(i);

				var button = _container.transform.GetChild(i).GetComponent<Button>();
				// The scene variable is declared inside the loop, so each listener captures its
				// own path.
				button.onClick.AddListener(() => SceneManager.LoadScene(scene));
				button.transform.GetChild(0).GetComponent<Text>().text = scene;
			}
			else
			{
				_container.transform.GetChild(i).gameObject.SetActive(false);
			}
		}
	}
}
