/*
 * Handles the three scene buttons of the guide's main dialog. A press either closes the dialog,
 * when the first scene of that loader is already loaded and the AR mode matches, or counts the
 * load in statistics. In the second case it requests an AR or gyro session, and the loader's
 * LoadScenes is passed as the callback. Example: in the island scene with an AR session, pressing
 * island with useAR true closes the dialog, while useAR false requests a gyro session and loads
 * the island again.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CampGuideMainDialog : MonoBehaviour
{
    [SerializeField]
    private SceneLoader _islandLoader = default;
    [SerializeField]
    private SceneLoader _amigosLoader = default;
    [SerializeField]
    private SceneLoader _musicalMatesLoader = default;

    [SerializeField, Space]
    private AchievementStatistic _islandLoadStatistic = default;
    [SerializeField]
    private AchievementStatistic _amigosLoadStatistic = default;
    [SerializeField]
    private AchievementStatistic _musicalMatesLoadStatistic = default;
    [SerializeField]
    private AchievementStatistic _sceneLoadStatistic = default;

    [SerializeField, Space]
    private UIEvent _closeRaise = default;

    public void OnIslandButtonClicked(bool useAR) 
    {
        LoadSceneOrCloseDialog(_islandLoader, useAR, _islandLoadStatistic);
    }

    public void OnAmigosButtonClicked(bool useAR)
    {
        LoadSceneOrCloseDialog(_amigosLoader, useAR, _amigosLoadStatistic);
    }

    public void OnMusicalMatesClicked(bool useAR)
    {
        LoadSceneOrCloseDialog(_musicalMatesLoader, useAR, _musicalMatesLoadStatistic);
    }

    private void LoadSceneOrCloseDialog(SceneLoader sceneLoader, bool useAR, AchievementStatistic loadStatistic)
    {
        // True only for a full AR session; a gyro session compares equal to useAR being false.
        bool sessionActive = ARSessionHandler.CurrentSession == ARSessionType.ARSession;
        
        if (IsSceneCurrentlyActive(sceneLoader) && sessionActive == useAR) 
        { 
            _closeRaise.Raise(this);
        }
        else
        {
            // The statistics are optional and are counted only when a load is requested.
            if (loadStatistic) { loadStatistic.Value++; }
            if (_sceneLoadStatistic) { _sceneLoadStatistic.Value++; }

            ARSessionHandler.RequestARSession(useAR ? ARSessionType.ARSession : ARSessionType.GyroSession, 
                sceneLoader.LoadScenes);
        }
    }

    private bool IsSceneCurrentlyActive(SceneLoader sceneLoader)
    {
        // A loader with no scenes never counts as active.
        if (sceneLoader.Scenes == null || sceneLoader.Scenes.Length == 0)
        {
            return false;
        }

        string sceneName = sceneLoader.Scenes[0];
        // GetSceneByName finds only loaded scenes, so IsValid means the first listed scene is
        // currently loaded.
        bool sceneCurrentlyActive =  SceneManager.GetSceneByName(sceneName).IsValid();
        return sceneCurrentlyActive;
    }
}
