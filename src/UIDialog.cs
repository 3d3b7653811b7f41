/*
 * Joins a dialog object to its UIDialogEvent: while the dialog is set, its open and close
 * listeners are handed on to the IOpenDialogHandler and ICloseDialogHandler components of this
 * GameObject. SetDialog moves the listeners to another dialog. A dialog held in a scene wakes to
 * listen, then waits closed from its Start until its event opens it; one opened before its Start
 * (a UIHierarchyRoot's start dialog) stays open.
 */
using UnityEngine;

public class UIDialog : MonoBehaviour
{
	[SerializeField]
	private UIDialogEvent _dialog;

	private UIDialogEvent _listenedDialog;

	private bool _opened;

	public UIDialogEvent Dialog { get { return _dialog; } }

	private void Awake()
	{
		Listen(_dialog);
	}

	private void Start()
	{
		if (!_opened) gameObject.SetActive(false);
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
		// Already listening (SetDialog before Awake): the listeners stay as they are, even while the dialog raises them.
		if (dialog == _listenedDialog) return;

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
		_opened = true;
		foreach (var handler in GetComponents<IOpenDialogHandler>())
			handler.OnOpenDialog(data, direction);
	}

	private void OnCloseDialog(UIEventRaiseData data, UIHierarchyDirection direction)
	{
		foreach (var handler in GetComponents<ICloseDialogHandler>())
			handler.OnCloseDialog(data, direction);
	}
}
