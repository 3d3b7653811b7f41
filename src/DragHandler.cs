/*
 * Relays Unity EventSystem begin-drag, drag and end-drag callbacks to C# events. Each event passes
 * the handler itself, so one subscriber can serve several handlers. All subscriptions are dropped
 * on destroy.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class DragHandler : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	public delegate void DragDelegate(DragHandler handler, PointerEventData eventData);
	
	public event DragDelegate BeginDragCallback;
	public event DragDelegate DragCallback;
	public event DragDelegate EndDragCallback;
	
	private void OnDestroy()
	{
		// Drops the subscriber references so this destroyed component no longer holds them.
		BeginDragCallback = null;
		DragCallback = null;
		EndDragCallback = null;
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		if (BeginDragCallback != null)
			BeginDragCallback(this, eventData);
	}
	
	public void OnDrag(PointerEventData eventData)
	{
		if (DragCallback != null)
			DragCallback(this, eventData);
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		if (EndDragCallback != null)
			EndDragCallback(this, eventData);
	}
}
