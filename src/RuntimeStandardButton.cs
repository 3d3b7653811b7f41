/*
 * Builds a button in Awake. It spawns the optional info alert dialog and the optional
 * StandardButton prefab as children, resets their local transforms, and applies the serialized
 * text, dialog event, icon, background and colour. Components such as MicStartButton and
 * ResetButton find these instances with GetComponentInChildren in their Start, which works because
 * the instances exist by then.
 */
using UnityEngine;

public class RuntimeStandardButton : MonoBehaviour
{
    [SerializeField]
    [Header("Button")]
    private StandardButton _prefab;

    [SerializeField]
    private Sprite _icon;

    [SerializeField]
    private Sprite _background;



    [Header("Info Dialog")]
    [SerializeField]
    private ButtonAlertDialog _infoAlertDialog;

    [SerializeField]
    private UIDialogEvent _dialogEvent;

    [SerializeField]
    [TextArea]
    private string _dialogText;

    [SerializeField]
    private Color _backgroundColor = new Color(1f, 1f, 1f, 1f);

    private void Awake()
    {
        if (_infoAlertDialog)
        {
            var alertInstance = Instantiate(_infoAlertDialog, transform);
            alertInstance.transform.localPosition = Vector3.zero;
            alertInstance.transform.localRotation = Quaternion.identity;
            alertInstance.transform.localScale = Vector3.one;

            alertInstance.SetText(_dialogText, ButtonAlertDialog.BoldColor.Light, ButtonAlertDialog.ItalicColor.Light);
            alertInstance.SetDialog(_dialogEvent);
        }

        // The button is instantiated after the alert, so it becomes the later sibling and draws
        // over the dialog in a UI canvas.
        if (_prefab)
        {
            var instance = Instantiate(_prefab, transform);
            instance.transform.localPosition = Vector3.zero;
            instance.transform.localRotation = Quaternion.identity;
            instance.transform.localScale = Vector3.one;

            if (_icon)
            {
                instance.SetIcon(_icon);
            }

            if (_background)
            {
                instance.SetBackground(_background);
            }

            instance.SetBackgroundColor(_backgroundColor);
        }
    }

    private void OnDestroy()
    {
        _prefab = null;

        _icon = null;
        _background = null;

        _infoAlertDialog = null;
        _dialogEvent = null;
        _dialogText = null;
    }
}
