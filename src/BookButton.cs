/*
 * Raises _bookOpenEvent with itself as sender each time the StandardButton in its children is
 * clicked; the callback is registered in Start.
 */
using UnityEngine;

[RequireComponent(typeof(RuntimeStandardButton))]
public class BookButton : MonoBehaviour
{
	[SerializeField]
    private UIDialogEvent _bookOpenEvent;



	private void Start()
	{
		StandardButton button = GetComponentInChildren<StandardButton>(true);
		button.AddOnClickCallback(_button_OnClickCallback);
    }

	private void OnDestroy()
	{
		_bookOpenEvent = null;
    }

	private void _button_OnClickCallback()
	{
		_bookOpenEvent.Raise(this);
    }
}
