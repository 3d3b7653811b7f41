/*
 * Mirrors a slider's value into a text label, once at start and again on every change.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextSliderValue : MonoBehaviour
{
    [SerializeField] Slider _slider;
    [SerializeField] Text _text;

    private void Start()
    {
        _text.text = _slider.value.ToString();

        _slider.onValueChanged.AddListener((float value) => 
        {
            _text.text = value.ToString();
        });
    }
}
