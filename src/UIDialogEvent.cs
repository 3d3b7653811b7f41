/*
 * A UIEvent asset that also carries two listener lists, one for dialog opens and one for closes.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Events/UIDialogEvent")]
public class UIDialogEvent : UIEvent
{
    private readonly UIDialogListeners _openListeners = new UIDialogListeners();
    private readonly UIDialogListeners _closeListeners = new UIDialogListeners();
    
    public UIDialogListeners OpenListeners { get { return _openListeners; } }
    public UIDialogListeners CloseListeners { get { return _closeListeners; } }
}
