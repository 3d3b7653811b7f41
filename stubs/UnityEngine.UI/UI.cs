// Stand-in for Unity's UnityEngine.UI components the game uses: Graphic, Image, RawImage, Text, Selectable, Button, Slider, InputField, CanvasScaler, LayoutGroup, Mask, ContentSizeFitter.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		private Color m_Color = Color.white;
		private bool m_RaycastTarget = true;

		public virtual Color color { get { return m_Color; } set { if (m_Color == value) return; m_Color = value; SetVerticesDirty(); } }
		public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
		public RectTransform rectTransform { get { return transform as RectTransform; } }
		public Canvas canvas { get { return Canvas.Of(transform); } }

		// Nothing is drawn, so a rebuild has nothing to do.
		public virtual void SetMaterialDirty() { }
		public virtual void SetVerticesDirty() { }

		protected override void OnEnable()
		{
			base.OnEnable();
			Canvas c = canvas;
			if (c != null) c.rootCanvas.UpdateRoot();
		}
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }

		private Sprite m_Sprite;
		private Type m_Type;
		private float m_FillAmount = 1f;
		private bool m_PreserveAspect;

		public Sprite sprite { get { return m_Sprite; } set { if (m_Sprite == value) return; m_Sprite = value; SetVerticesDirty(); } }
		public Type type { get { return m_Type; } set { m_Type = value; SetVerticesDirty(); } }
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); SetVerticesDirty(); } }
		public bool preserveAspect { get { return m_PreserveAspect; } set { m_PreserveAspect = value; SetVerticesDirty(); } }

		// Sizes the rect to the sprite's pixels, scaled by its pixels per unit against the canvas's 100.
		public void SetNativeSize()
		{
			if (m_Sprite == null || rectTransform == null) return;
			float ratio = m_Sprite.pixelsPerUnit > 0f ? m_Sprite.pixelsPerUnit / 100f : 1f;
			rectTransform.anchorMax = rectTransform.anchorMin;
			rectTransform.sizeDelta = m_Sprite.rect.size / ratio;
		}
	}

	public class RawImage : MaskableGraphic
	{
		private Texture m_Texture;

		public Texture texture { get { return m_Texture; } set { if (m_Texture == value) return; m_Texture = value; SetVerticesDirty(); } }
	}

	public class Text : MaskableGraphic
	{
		private string m_Text = "";

		public virtual string text { get { return m_Text; } set { value = value ?? ""; if (m_Text == value) return; m_Text = value; SetVerticesDirty(); } }
	}

	public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
	{
		private bool m_Interactable = true;
		[NonSerialized] internal bool m_PointerDown, m_PointerInside;

		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

		// Interactable, and so is every canvas group above it.
		public virtual bool IsInteractable() { return m_Interactable && CanvasGroup.Allows(transform, g => g.interactable); }

		public virtual void OnPointerDown(PointerEventData eventData) { m_PointerDown = true; }
		public virtual void OnPointerUp(PointerEventData eventData) { m_PointerDown = false; }
		public virtual void OnPointerEnter(PointerEventData eventData) { m_PointerInside = true; }
		public virtual void OnPointerExit(PointerEventData eventData) { m_PointerInside = false; }
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

		/// <summary>
		/// Unity also requires the left button before invoking. This event data carries no button,
		/// so any press counts.
		/// </summary>
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (IsActive() && IsInteractable()) m_OnClick.Invoke();
		}
	}

	/// <summary>
	/// Unlike Unity's Slider, this has no drag handling, so dragging it never changes its value.
	/// </summary>
	public class Slider : Selectable
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float> { }

		private float m_MaxValue = 1f;
		private float m_Value;
		private SliderEvent m_OnValueChanged = new SliderEvent();

		public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value); } }
		public virtual float value { get { return m_Value; } set { Set(value); } }
		public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

		// Clamps to [0, max] (min value 0, no whole-number rounding) and tells the listeners when the value changes.
		private void Set(float input)
		{
			float v = Mathf.Clamp(input, Mathf.Min(0f, m_MaxValue), Mathf.Max(0f, m_MaxValue));
			if (v == m_Value) return;
			m_Value = v;
			m_OnValueChanged.Invoke(v);
		}
	}

	public class InputField : Selectable
	{
		private string m_Text = "";

		/// <summary>
		/// Unity's InputField also checks the text against its limit and content type and fires
		/// onValueChanged. This only stores it.
		/// </summary>
		public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
	}

	public class CanvasScaler : UIBehaviour
	{
		/// <summary>
		/// Fixed at 1 here, while Unity's CanvasScaler lets its scale factor and scale mode be set.
		/// </summary>
		private float m_ScaleFactor = 1f;
		private Vector2 m_ReferenceResolution = new Vector2(800f, 600f);

		public Vector2 referenceResolution { get { return m_ReferenceResolution; } set { m_ReferenceResolution = value; } }

		protected override void OnEnable()
		{
			base.OnEnable();
			Handle();
		}

		protected virtual void Update() { Handle(); }

		// Sets the scale factor of the root canvas on this object to its constant factor (the default constant pixel
		// size mode); the reference resolution is only held, as that mode does not use it.
		private void Handle()
		{
			Canvas c = GetComponent<Canvas>();
			if (c == null || !c.isRootCanvas || c.renderMode == RenderMode.WorldSpace) return;
			c.scaleFactor = m_ScaleFactor;
		}
	}

	/// <summary>
	/// These three are empty: unlike Unity's, nothing lays out children, clips them, or fits a rect
	/// to its content.
	/// </summary>
	public abstract class LayoutGroup : UIBehaviour { }

	public class Mask : UIBehaviour { }

	public class ContentSizeFitter : UIBehaviour { }
}
