/*
 * Deactivates this GameObject whenever one of its listened UIEvents is raised.
 */
using UnityEngine;

public class UIHide : UIEventListenerBase
{
    public override void OnRaised(UIEventRaiseData data)
    {
        this.gameObject.SetActive(false);
    }
}
