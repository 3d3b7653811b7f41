/*
 * Forwards pointer down and pointer up events on this UI object to the ButtonDown and ButtonUp
 * callbacks when they are assigned, and logs each event with the object's name.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GrabButton : MonoBehaviour, IEventSystemHandler, IPointerUpHandler, IPointerDownHandler
{

    public System.Action ButtonDown;
    public System.Action ButtonUp;
    public Button Button;


    public void OnPointerDown(PointerEventData eventData)
    {
        if (ButtonDown != null)
            ButtonDown();
        Debug.Log(gameObject.name + " Was Clicked DOWN.");
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (ButtonUp != null)
            ButtonUp();
        Debug.Log(gameObject.name + " Was Clicked UP.");
    }


}
