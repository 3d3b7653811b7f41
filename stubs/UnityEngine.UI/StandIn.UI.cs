// The stand-in engine's UI controls for a host or a test: a finger or the mouse pressing, dragging and releasing on a UI object, as the EventSystem would deliver it.
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public static partial class StandIn
	{
		// Presses on the centre of the target: enter for the target and its parents, then down to the first that handles it.
		public static PointerEventData PointerDown(GameObject target, int pointerId = -1)
		{
			Canvas canvas = Canvas.Of(target.transform);
			Camera cam = canvas == null ? null : canvas.EventCamera;
			RectTransform rt = target.transform as RectTransform;
			Vector2 screen = rt == null ? Vector2.zero : RectTransformUtility.WorldToScreenPoint(cam, rt.TransformPoint(rt.rect.center));
			PointerEventData data = new PointerEventData(EventSystem.current)
			{
				pointerId = pointerId, position = screen, pressPosition = screen, eligibleForClick = true
			};
			data.m_PressEventCamera = cam;
			data.m_Target = target;
			for (Transform t = target.transform; t != null; t = t.parent) ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerEnterHandler);
			data.pointerPress = ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler) ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
			data.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(target);
			return data;
		}

		// Moves a pressed pointer to a screen point: the first move begins a drag, each move drags.
		public static void PointerMove(PointerEventData data, Vector2 position)
		{
			data.delta = position - data.position;
			data.position = position;
			if (data.pointerDrag == null) return;
			if (!data.dragging)
			{
				ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.beginDragHandler);
				data.dragging = true;
				data.eligibleForClick = false;
			}
			ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.dragHandler);
		}

		// Releases: up to the pressed object, a click when it was not dragged, the end of a drag, then exit for the target and its parents.
		public static void PointerUp(PointerEventData data)
		{
			GameObject target = data.m_Target;
			ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
			if (data.eligibleForClick && data.pointerPress != null && data.pointerPress == ExecuteEvents.GetEventHandler<IPointerClickHandler>(target))
				ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerClickHandler);
			if (data.dragging) ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.endDragHandler);
			data.dragging = false;
			data.eligibleForClick = false;
			data.pointerPress = null;
			data.pointerDrag = null;
			for (Transform t = target == null ? null : target.transform; t != null; t = t.parent) ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerExitHandler);
		}

		public static void Click(GameObject target, int pointerId = -1) { PointerUp(PointerDown(target, pointerId)); }
	}
}
