/*
 * One dialog in a tree of dialog GameObjects. The node's open event activates it and hides any
 * active sibling, or tells the parent node it is closing when there is no sibling. It then listens
 * for close events. A close deactivates the node and reopens its parent, and each step notifies
 * the dialog's listener lists with Side, Down or Up. Setup must run before opens are handled;
 * UIHierarchyRoot calls it for every node.
 */
using UnityEngine;


public class UIHierarchyNode : MonoBehaviour
{
	[SerializeField] UIDialogEvent _dialogEvent;
	[SerializeField, Space, Header("The default close event. Opens the parent node when raised.")] private UIEvent _defaultCloseEvent;
	[SerializeField, Header("Additional close events.")] private UIEvent[] _closeEvents;
	
	public void Setup()
	{
		_dialogEvent.AddAction(OnOpenDialogEventReceived, this);
	}
	
	void OnDestroy()
	{
		_dialogEvent.RemoveAction(OnOpenDialogEventReceived);
		RemoveCloseListeners();
	}
	
	private void OnOpenDialogEventReceived(UIEventRaiseData data)
	{
		// Opens are ignored while the parent is inactive in the hierarchy, so a node cannot appear
		// under a hidden branch.
		if (!transform.parent.gameObject.activeInHierarchy)
			return;

		AddCloseListeners();
		
		//close dialog making this one visible
		var dialogData = new UIEventRaiseData(data);

		//find currently open sibling hierarchy to close (if any)
		Transform siblingHierarchyToClose = null;

		// Only the first active sibling other than this node is taken.
		foreach (Transform child in transform.parent.transform)
		{
			if (child != transform && child.gameObject.activeSelf)
			{
				siblingHierarchyToClose = child;
				break;
			}
		}
		
		//if we found a sibling hierarchy, raise the open event for our hierarchy and close the sibling hierarchy
		if (siblingHierarchyToClose)
		{
			_dialogEvent.OpenListeners.Raise(dialogData, UIHierarchyDirection.Side);

			UIHierarchyNode siblingHierarchy = siblingHierarchyToClose.GetComponent<UIHierarchyNode>();
			siblingHierarchy.CloseDialog(dialogData, UIHierarchyDirection.Side);
			siblingHierarchyToClose.gameObject.SetActive(false);
		}
		//if there is no sibling, raise the open event on the parent hierarchy and attempt to close it (up on dependant ancestor)
		else
		{
			_dialogEvent.OpenListeners.Raise(dialogData, UIHierarchyDirection.Down);
			UIHierarchyNode parentHierarchy = transform.parent.GetComponent<UIHierarchyNode>();

			// The parent stays active; it only stops listening for close events, so only the newly
			// opened child answers them.
			if (parentHierarchy)
				parentHierarchy.CloseDialog(dialogData, UIHierarchyDirection.Down);
		}
		
		gameObject.SetActive(true);
	}
	
	private void RemoveCloseListeners()
	{
		if (_defaultCloseEvent)
			_defaultCloseEvent.RemoveAction(OnCloseDialog);
		
		foreach (var uiEvent in _closeEvents)
		{
			if (uiEvent)
				uiEvent.RemoveAction(OnCloseDialog);
		}
	}

	private void AddCloseListeners()
	{
		if (_defaultCloseEvent)
			_defaultCloseEvent.AddAction(OnCloseDialog, this);
		
		foreach (var uiEvent in _closeEvents)
		{
			if (uiEvent)
				uiEvent.AddAction(OnCloseDialog, this);
		}
	}
	
	private void OnCloseDialog(UIEventRaiseData data)
	{
		// Detaching first stops later raises of these close events from reaching this node.
		RemoveCloseListeners();
		
		var dialogData = new UIEventRaiseData(this);
		_dialogEvent.CloseListeners.Raise(dialogData, UIHierarchyDirection.Up);

		gameObject.SetActive(false);
		
		var parentNode = transform.parent.GetComponent<UIHierarchyNode>();
		
		// The parent was never deactivated on the way down, so reopening it only re-arms its close
		// listeners and notifies OpenListeners with Up.
		if (parentNode)
			parentNode.OpenDialog(dialogData, UIHierarchyDirection.Up);
	}
	
	private void OpenDialog(UIEventRaiseData data, UIHierarchyDirection direction)
	{
		AddCloseListeners();
		_dialogEvent.OpenListeners.Raise(data, direction);
	}
	
	private void CloseDialog(UIEventRaiseData data, UIHierarchyDirection direction)
	{
		RemoveCloseListeners();
		_dialogEvent.CloseListeners.Raise(data, direction);
	}

	private void OnValidate()
	{
		string finalName = string.Format("Node - {0}", _dialogEvent ? _dialogEvent.name : "NONE");
		
		if (gameObject.name != finalName)
			gameObject.name = finalName;
	}
}
