/*
 * Joins a dialog object to its UIDialogEvent: while the dialog is set, its open and close
 * listeners are handed on to the IOpenDialogHandler and ICloseDialogHandler components of this
 * GameObject. SetDialog moves the listeners to another dialog.
 */
using UnityEngine;

public class UIDialog : MonoBehaviour
{
	[SerializeField]
	private UIDialogEvent _dialog;

	private UIDialogEvent _listenedDialog;

	public UIDialogEvent Dialog { get { return _dialog; } }

	private void Awake()
	{
		Listen(_dialog);
	}

	private void OnDestroy()
	{
		Listen(null);
	}

	public void SetDialog(UIDialogEvent dialog)
	{
		_dialog = dialog;
		Listen(_dialog);
	}

	private void Listen(UIDialogEvent dialog)
	{
		// A dialog set before Awake (on an inactive object) is already heard; Awake then runs from inside its Raise.
		if (dialog == _listenedDialog)
			return;

		if (_listenedDialog)
		{
			_listenedDialog.OpenListeners.Remove(OnOpenDialog);
			_listenedDialog.CloseListeners.Remove(OnCloseDialog);
		}

		_listenedDialog = dialog;

		if (_listenedDialog)
		{
			_listenedDialog.OpenListeners.Add(OnOpenDialog);
			_listenedDialog.CloseListeners.Add(OnCloseDialog);
		}
	}

	private void OnOpenDialog(UIEventRaiseData data, UIHierarchyDirection direction)
	{
		foreach (var handler in GetComponents<IOpenDialogHandler>())
			handler.OnOpenDialog(data, direction);
	}

	private void OnCloseDialog(UIEventRaiseData data, UIHierarchyDirection direction)
	{
		foreach (var handler in GetComponents<ICloseDialogHandler>())
			handler.OnCloseDialog(data, direction);
	}
}
