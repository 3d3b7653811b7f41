/*
 * Loads a list of scenes, optionally hidden behind a transition and routed through an intermediate
 * loader scene. LoadScenes instantiates the transition, raises the started event and hides the
 * screen; the hide callback, or a direct call without a transition, opens the loader scene or
 * loads the scenes. The loader path hands this asset to IntermediateLoaderScene through a static
 * field, which calls OnLoaderSceneLoaded after cleanup. Loading ends by revealing the screen and
 * raising the finished event.
 */
using System;
using System.Collections;
using DG.DeInspektor.Attributes;
using UnityEngine;
using UnityEngine.SceneManagement;

[CreateAssetMenu(menuName = "Utils/SceneLoader")]
public class SceneLoader : ScriptableObject
{
	#region Fields

	[SerializeField]
	[DeComment("Use an intermediate loader scene to load te scenes? This scene needs to have a IntermediateLoaderScene instance.")]
	private bool _useLoaderScene;
	[SceneSelect]
	[DeBeginDisabled("_useLoaderScene", false)]
	[DeEndDisabled]
	[SerializeField]
	private string _loaderScene;

	[Space]
	[SerializeField]
    [DeComment("An optional Scene Transition that can hide the screen between scene loads. Required for async loading.")]
    private SceneTransitionBase _transitionPrefab;

    [SerializeField]
    [DeBeginDisabled("_transitionPrefab", Condition.IsNull)]
	private bool _asyncLoading;

	[Header("Transition Events")]

    [SerializeField]
    private GameEvent _transitionStarted;
    [SerializeField]
    [DeEndDisabled]
    private GameEvent _transitionFinished;

    [Header("Scenes to Load")]
	[Space]
	[DeComment("Load the first scene additive or as a new scene?")]
    [SerializeField]
    private bool _loadAdditive;

    /// <summary>
    /// Gets the scenes.
    /// </summary>
    /// <value>The scenes.</value>
    public string[] Scenes { get { return _scenes; } }

    [SerializeField]
    [DeComment("Add multiple scenes to create a multi-scene setup.")]
    [SceneSelect]
    private string[] _scenes;
    
    private SceneTransitionBase _sceneTransitionInstance;
    #endregion

    #region Methods

    public void LoadScenes()
    {
        if (_transitionPrefab)
        {
            // Kept in a field so later steps can host the async coroutine on it and reveal the
            // screen.
            _sceneTransitionInstance = Instantiate(_transitionPrefab);
            if (_transitionStarted)
                _transitionStarted.Raise(this);

            if (_useLoaderScene)
            {
				_sceneTransitionInstance.HideScreen(LoadIntermediateLoaderScene);
			}
            else
            {
                _sceneTransitionInstance.HideScreen(LoadNewScenes);
            }
        }
        else
        {
            if (_useLoaderScene)
            {
                LoadIntermediateLoaderScene();
            }
            else
            {
                LoadNewScenes();
            }
        }
    }

    public void OnLoaderSceneLoaded()
    {
        LoadNewScenes();
    }

    #region Private Methods

    private void LoadIntermediateLoaderScene()
    {
        IntermediateLoaderScene.ScenesToLoad = this;
        // Loads in Single mode, replacing every open scene; a CanvasSceneTransition survives
        // because its HideScreen marks it DontDestroyOnLoad.
        SceneManager.LoadScene(_loaderScene);
    }

    /// <summary>
    /// Loads the main new scenes. Ensure the screen is hidden outside of this call.
    /// </summary>
    private void LoadNewScenes()
    {
        // Async loading needs a coroutine host, so without a transition instance the setting is
        // ignored and loading blocks.
        if (_asyncLoading && _sceneTransitionInstance)
        {
            _sceneTransitionInstance.StartCoroutine(LoadScenesAsync());
        }
        else
        {
            LoadScenesBlocking();
        }
    }

    void LoadScenesBlocking()
    {
        for (int i = 0; i < _scenes.Length; i++)
        {
            // The first scene replaces everything unless _loadAdditive is set; later ones always
            // add. For [A, B] with _loadAdditive off, A loads Single and B Additive.
            SceneManager.LoadScene(_scenes[i], (i == 0 && !_loadAdditive) ? LoadSceneMode.Single : LoadSceneMode.Additive);
        }

        FinishSceneTransition(_sceneTransitionInstance);
    }

    IEnumerator LoadScenesAsync()
    {
        for (int i = 0; i < _scenes.Length; i++)
        {
            var asyncLoad = SceneManager.LoadSceneAsync(_scenes[i], (i == 0 && !_loadAdditive) ? LoadSceneMode.Single : LoadSceneMode.Additive);
            // Each scene finishes before the next starts, keeping the order of _scenes.
            while (!asyncLoad.isDone)
                yield return null;
        }
        FinishSceneTransition(_sceneTransitionInstance);
    }

    void FinishSceneTransition(SceneTransitionBase transition)
    {
        // Without a transition nothing is revealed and _transitionFinished is never raised; an
        // empty _scenes list still reveals the screen.
        if (transition)
        {
            transition.ShowScreen(() =>
            {
                if (_transitionFinished)
                    _transitionFinished.Raise(this);
            });
            transition = null;
        }
    }
    #endregion
    #endregion
}
