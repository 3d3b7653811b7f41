/*
 * Callback contract for a dialog close, with its event data and direction.
 */
using UnityEngine;

public interface ICloseDialogHandler
{
	void OnCloseDialog(UIEventRaiseData data, UIHierarchyDirection direction);
}
