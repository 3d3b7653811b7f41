/*
 * On Start, makes a click on the Button request an AR session of _arMode from ARSessionHandler,
 * passing _sceneLoader.LoadScenes as the delegate to call. It can also label the button with the
 * loader's object name. Without a loader assigned, nothing is wired up.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Attempts to find a scene loader component from the button that loads on click
/// </summary>
[RequireComponent(typeof(Button))]
public class QuickSceneLoadSettingsButton : MonoBehaviour
{
    [SerializeField] private SceneLoader _sceneLoader;
    /// <summary>
    /// Session type requested on click; it is independent of the current session.
    /// </summary>
    [SerializeField] private ARSessionType _arMode;
    [SerializeField] private bool _setButtonText = true;

    private void Start()
    {
        //Check for component
        if (!_sceneLoader) { return; }

        //Add listener to button
        GetComponent<Button>().onClick.AddListener(() =>
        {
            //Request support and load 
            ARSessionHandler.RequestARSession(_arMode, _sceneLoader.LoadScenes);
        });

        //Set the button text to the scene loader name
        if (_setButtonText)
        {
            // GetComponentInChildren also searches this object, and the first Text found is the
            // one relabelled.
            Text label = GetComponentInChildren<Text>();
            if(label)
            {
                label.text = _sceneLoader.name;
            }
        }
    }
}
