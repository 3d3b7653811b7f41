/*
 * Callback contract for a dialog open, with its event data and direction.
 */
using UnityEngine;

public interface IOpenDialogHandler {

	void OnOpenDialog(UIEventRaiseData data, UIHierarchyDirection direction);
}
