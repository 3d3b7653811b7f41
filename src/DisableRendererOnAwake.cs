/*
 * When the object wakes up, it switches off the assigned renderer and then removes this component.
 * The renderer stays on the object, only disabled.
 */
using UnityEngine;

/// <summary>
/// This script is to hide the heatmap plane
/// </summary>
public class DisableRendererOnAwake : MonoBehaviour
{
    [SerializeField] private Renderer _renderer;

    /// <summary>
    /// Editor Reset hook that only fills the field when it is empty.
    /// </summary>
    private void Reset()
    {
        //If renderer isnt set we will attempt to find it
        if(_renderer == null)
        {
            _renderer = GetComponent<Renderer>();
        }
    }

    private void Awake()
    {
        //Turnoff renderer and destroy c script - as its not needed
        _renderer.enabled = false;
        // Destroy(this) removes just this component, not the GameObject.
        Destroy(this);
    }
}
