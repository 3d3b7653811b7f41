/*
 * Publishes night-time shader globals and tints the AR user camera's background between the water
 * material's edge color and that color multiplied by the night color.
 */
using UnityEngine;

public class SetGlobalShaderValues : MonoBehaviour
{
    [SerializeField] Color _nightColor;
    [Range(0,1)]
    [SerializeField] float _nightValue;
    [SerializeField] Material _waterMaterial;

    Color _waterColorStored = Color.black;

    private void Start()
    {
        Shader.SetGlobalColor("_GlobalNightColor", _nightColor);

        // The edge color is read once and used as the daytime base for the background tint.
        _waterColorStored = _waterMaterial.GetColor("_EdgeColor");
    }

    void Update()
    {
        // In the editor, the inspector slider value is reapplied every frame so changes show
        // immediately.
        if (Application.isEditor)
        {
            SetNightValue01(_nightValue);
        }
    }

    public void SetNightValue01(float value)
    {
        _nightValue = value;
        Shader.SetGlobalFloat("_GobalNightValue", value);

        if(MonoSingleton<AppController>.Instance.ArLayer != null)
        {
            // Example: a night value of 0.5 gives the midpoint between the stored edge color and
            // its night-tinted version.
            MonoSingleton<AppController>.Instance.ArLayer.UserCamera.backgroundColor = Color.Lerp(_waterColorStored, _waterColorStored * _nightColor, _nightValue);
        }
    }
}
