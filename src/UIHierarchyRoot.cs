/*
 * Root of a dialog tree. On Start it runs Setup on every UIHierarchyNode beneath it, inactive ones
 * included, deactivates them all, then raises the start events. Each frame it checks whether any
 * direct child is active. It raises the enabled event when the first active child appears and the
 * disabled event when none remain.
 */
using UnityEngine;
using DG.DeInspektor.Attributes;
using UnityEngine.Serialization;


public class UIHierarchyRoot : MonoBehaviour
{
	[SerializeField, DeComment("UIEvents called at the start.")] UIEvent[] _startEvents;
	
	[Space]
	[SerializeField, DeComment("UIEvents raised when hierarchy became enabled/disabled.")] 
	[FormerlySerializedAs("_UIEnabledEvent")] 
	private UIEvent _UIEnabledRaise;
	[FormerlySerializedAs("_UIDisabledEvent")]
	[SerializeField] private UIEvent _UIDisabledRaise;
	
	private bool _isActive;

	void Start()
	{
		SetupHierarchy(this);
		
		foreach (var evt in _startEvents)
		{
			if (evt)
				evt.Raise(this);
		}
	}

    private void Update()
    {
        UIActiveChangeCheck();
    }

    private void UIActiveChangeCheck()
    {
        // Both branches depend on _UIEnabledRaise; without it, neither the enabled nor the
        // disabled event is ever raised.
        if (!_isActive && _UIEnabledRaise)
        {
            foreach (Transform child in transform)
            {
                if (child.gameObject.activeSelf)
                {
                    _isActive = true;
                    _UIEnabledRaise.Raise(this);
                    break;
                }
            }
        }
        else if (_UIEnabledRaise)
        {
            foreach (Transform child in transform)
            {
                if (child.gameObject.activeSelf)
                {
                    return;
                }
            }

            _isActive = false;
            if (_UIDisabledRaise)
                _UIDisabledRaise.Raise(this);
        }
    }

    public static void SetupHierarchy(UIHierarchyRoot rootNode)
	{
		var nodes = rootNode.GetComponentsInChildren<UIHierarchyNode>(true);
		
		foreach (var node in nodes)
		{
			node.Setup();
			node.gameObject.SetActive(false);
		}	
	}
}
