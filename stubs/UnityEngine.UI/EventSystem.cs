// Stand-in for Unity's UnityEngine.EventSystems: UIBehaviour, the EventSystem (current, IsPointerOverGameObject by raycasting UI), pointer event data, handler interfaces and ExecuteEvents.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void Start() { }
		protected virtual void OnDisable() { }
		protected virtual void OnDestroy() { }

		public virtual bool IsActive() { return isActiveAndEnabled; }
	}

	public class EventSystem : UIBehaviour
	{
		public static EventSystem current
		{
			get { return Engine.FindObjects(typeof(EventSystem), false).Cast<EventSystem>().FirstOrDefault(e => e.isActiveAndEnabled); }
		}

		// The mouse pointer (-1) exists only where a mouse does (the editor) and while no finger touches the screen;
		// a finger's pointer is its touch of this frame. Either is over UI when a raycast target graphic is under it.
		public bool IsPointerOverGameObject() { return IsPointerOverGameObject(-1); }

		/// <summary>
		/// Unity answers from the pointer data its input module kept at its last update, and counts
		/// only canvases that carry a GraphicRaycaster. This stub raycasts at the moment of the
		/// call and needs no raycaster.
		/// </summary>
		public bool IsPointerOverGameObject(int pointerId)
		{
			if (pointerId < 0)
				return StandIn.IsEditor && Input.touchCount == 0 && RaycastUI(Input.mousePosition) != null;
			foreach (Touch t in Input.touches)
			{
				if (t.fingerId == pointerId) return RaycastUI(t.position) != null;
			}
			return false;
		}

		// The first active raycast target graphic on an enabled canvas whose rect holds the screen point, unless a canvas group blocks it.
		internal static Graphic RaycastUI(Vector2 screenPoint)
		{
			// Graphics are tried in the order they are found, so the first hit wins rather than
			// the topmost by sort order as in Unity. No Mask or other raycast filter is checked,
			// since Mask here is empty.
			foreach (Graphic g in Engine.FindObjects(typeof(Graphic), false).Cast<Graphic>())
			{
				if (!g.raycastTarget || !g.isActiveAndEnabled || g.rectTransform == null) continue;
				Canvas canvas = g.canvas;
				if (canvas == null || !CanvasGroup.Allows(g.transform, cg => cg.blocksRaycasts)) continue;
				if (RectTransformUtility.RectangleContainsScreenPoint(g.rectTransform, screenPoint, canvas.EventCamera)) return g;
			}
			return null;
		}
	}

	public class BaseEventData
	{
		/// <summary>
		/// The event system is ignored here, while Unity's BaseEventData keeps it to reach the
		/// current input module and selection.
		/// </summary>
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

		public int pointerId { get; set; } = -1;
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public Vector2 pressPosition { get; set; }
		public GameObject pointerPress { get; set; }
		public GameObject pointerDrag { get; set; }
		public bool eligibleForClick { get; set; }
		public bool dragging { get; set; }
		/// <summary>
		/// Here only StandIn.PointerDown sets this. In Unity it comes from the camera of the press
		/// raycast's module.
		/// </summary>
		public Camera pressEventCamera { get { return m_PressEventCamera; } }
		internal Camera m_PressEventCamera;
		internal GameObject m_Target;
	}

	public interface IEventSystemHandler { }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

		public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get; } = (h, d) => h.OnPointerEnter(ValidateEventData<PointerEventData>(d));
		public static EventFunction<IPointerExitHandler> pointerExitHandler { get; } = (h, d) => h.OnPointerExit(ValidateEventData<PointerEventData>(d));
		public static EventFunction<IPointerDownHandler> pointerDownHandler { get; } = (h, d) => h.OnPointerDown(ValidateEventData<PointerEventData>(d));
		public static EventFunction<IPointerUpHandler> pointerUpHandler { get; } = (h, d) => h.OnPointerUp(ValidateEventData<PointerEventData>(d));
		public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, d) => h.OnPointerClick(ValidateEventData<PointerEventData>(d));
		public static EventFunction<IBeginDragHandler> beginDragHandler { get; } = (h, d) => h.OnBeginDrag(ValidateEventData<PointerEventData>(d));
		public static EventFunction<IDragHandler> dragHandler { get; } = (h, d) => h.OnDrag(ValidateEventData<PointerEventData>(d));
		public static EventFunction<IEndDragHandler> endDragHandler { get; } = (h, d) => h.OnEndDrag(ValidateEventData<PointerEventData>(d));

		public static T ValidateEventData<T>(BaseEventData data) where T : class
		{
			T typed = data as T;
			if (typed == null) throw new ArgumentException("Invalid type: " + data?.GetType() + " passed to event expecting " + typeof(T));
			return typed;
		}

		// The handlers of an active object: its components of type T that are enabled (or are no Behaviour).
		private static List<T> Handlers<T>(GameObject target) where T : IEventSystemHandler
		{
			List<T> list = new List<T>();
			if (target == null || !target.activeInHierarchy) return list;
			foreach (Component c in target.GetComponents<Component>())
			{
				if (c is T h && (!(c is Behaviour b) || b.isActiveAndEnabled)) list.Add(h);
			}
			return list;
		}

		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			List<T> handlers = Handlers<T>(target);
			foreach (T h in handlers)
			{
				try
				{
					functor(h, eventData);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
			return handlers.Count > 0;
		}

		public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
		{
			for (Transform t = root == null ? null : root.transform; t != null; t = t.parent)
			{
				if (Execute(t.gameObject, eventData, callbackFunction)) return t.gameObject;
			}
			return null;
		}

		public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler { return Handlers<T>(go).Count > 0; }

		public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
		{
			for (Transform t = root == null ? null : root.transform; t != null; t = t.parent)
			{
				if (CanHandleEvent<T>(t.gameObject)) return t.gameObject;
			}
			return null;
		}
	}
}
