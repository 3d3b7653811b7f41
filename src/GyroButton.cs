/*
 * Adds 10 to or subtracts 10 from the integer in an input field on each button click, depending on
 * _add.
 */
using UnityEngine;
using UnityEngine.UI;
public class GyroButton : MonoBehaviour
{
    [SerializeField] private bool _add;
    [SerializeField] private InputField _inputField;
    private void Start()
    {
        Button btn = GetComponent<Button>();
        btn.onClick.AddListener(() =>  { DoThings(); });
    }

    private void DoThings()
    {
        if (_add)
        {
            // int.Parse throws when the field does not hold a valid integer, for example when it
            // is empty.
            _inputField.text = (int.Parse(_inputField.text) + 10).ToString();
        }
        else
        {
            _inputField.text = (int.Parse(_inputField.text) - 10).ToString();
        }
    }

    
}
