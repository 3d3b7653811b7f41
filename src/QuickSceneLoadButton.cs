/*
 * On Start, makes a click on the Button call _sceneLoader.LoadScenes and can label the button with
 * the loader's object name. Without a loader assigned, nothing is wired up and the text is left as
 * it is.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Attempts to find a scene loader component from the button that loads on click and sets text
/// </summary>
[RequireComponent(typeof(Button))]
public class QuickSceneLoadButton : MonoBehaviour
{
    [SerializeField] private SceneLoader _sceneLoader;

    [SerializeField] private bool _setButtonText = true;

    private void Start()
    {
        //Check for component
        if (!_sceneLoader) { return; }

        //Add listener to button
        GetComponent<Button>().onClick.AddListener(() =>
        {
            // The lambda reads the field on each click, so a loader reassigned later is the one
            // used.
            _sceneLoader.LoadScenes();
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
