/*
 * Receives the open callback of a delete-photo dialog through IOpenDialogHandler and holds a
 * reference to a header text.
 */
using UnityEngine;
using UnityEngine.UI;

public class DeletePhotoDialog : MonoBehaviour, IOpenDialogHandler
{
    [SerializeField]
    private Text _header;

    public void OnOpenDialog(UIEventRaiseData data, UIHierarchyDirection direction)
    {
        
    }
}
