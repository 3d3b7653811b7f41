/*
 * Wraps a Unity UI Button with press feedback, serialized game events, C# events and visual
 * setters. Pressing raises the down events and, when any exist, plays feedback at once; otherwise
 * feedback plays on click, which also raises every click game event. Feedback is a DOTween
 * sequence that squashes the button while an overlay grows and fades; Show, Hide and a new run
 * complete it first. A linked radial menu shows the arrow while this button is its selection.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Button))]
public class StandardButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	[Header("Button")]
	[SerializeField]
	Image _icon;
	[SerializeField]
	Image _background;
	[SerializeField]
	CanvasGroup _canvasGroup;

	[Header("RadialMenu")]
	[SerializeField]
	MusicalMatesRadialMenu _radialMenu;

	[Header("Click Feedback")]
	[SerializeField]
	float _clickFeedbackDuration;
	[SerializeField]
	float _clickFeedbackButtonScale;
	[SerializeField]
	float _clickFeedbackSize;
	[SerializeField]
	Image _clickFeedbackImage;
	[SerializeField]
	Image _arrowImage;

	[Header("Game Events")]
	[Tooltip("OnClick")]
	[SerializeField]
	GameEvent[] _gameEventCallbacks;
	[SerializeField]
	GameEvent _onButtonDown;
	[SerializeField]
	GameEvent _onButtonUp;

    public delegate void StandardButtonDelegate(StandardButton button);

    /// <summary>
    /// C# counterparts of the serialized down and up events, cleared in OnDestroy.
    /// </summary>
    public event StandardButtonDelegate OnButtonDown;
    public event StandardButtonDelegate OnButtonUp;

	Button _button;
	RectTransform _buttonRect;
	/// <summary>
	/// Latest feedback run; null until the first press or click.
	/// </summary>
	Sequence _clickFeedbackTweenSequence;

    void Awake()
    {
        _button = GetComponent<Button>();
        _buttonRect = _button.GetComponent<RectTransform>();
        _button.onClick.AddListener(OnButtonClick);

		// The feedback overlay starts invisible and only shows during a feedback run.
		var color = _clickFeedbackImage.color;
		color.a = 0f;
		_clickFeedbackImage.color = color;

		// Hidden until the radial menu selects this button.
		_arrowImage.gameObject.SetActive(false);

		// Optional; without a menu nothing shown here turns the arrow on.
		if (_radialMenu != null)
		{
			_radialMenu.OnSelectedChanged += _radialMenu_OnSelectedChanged;
		}
    }

    void OnDestroy()
    {
        OnButtonDown = null;
        OnButtonUp = null;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Feedback plays on press only when a down listener exists; otherwise OnButtonClick plays
        // it.
        bool triggerClickFeedback = false;

        if (_onButtonDown != null)
        {
            triggerClickFeedback = true;
            _onButtonDown.Raise(this);
        }

        if (OnButtonDown != null)
        {
            triggerClickFeedback = true;
            OnButtonDown(this);
        }

        if (triggerClickFeedback)
        {
            ShowClickFeedback();
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (_onButtonUp != null)
        {
            _onButtonUp.Raise(this);
        }

        if (OnButtonUp != null)
        {
            OnButtonUp(this);
        }
    }

	public void SetIcon(Sprite icon, bool setNativeSize = false, bool resetAnchor = true)
	{
		_icon.sprite = icon;

		if (setNativeSize)
		{
			_icon.SetNativeSize();

			if (resetAnchor)
			{
				// Centres the anchors and zeroes the offset so the native-size icon sits in the
				// middle of its parent.
				Vector2 newPivot = Vector2.one * 0.5f;

				_icon.rectTransform.anchorMax = newPivot;
				_icon.rectTransform.anchorMin = newPivot;
				_icon.rectTransform.anchoredPosition = Vector2.zero;
			}
		}
	}

    public void SetRadialIconPosition()
    {
        // Anchors and pivots the icon at bottom centre, raised 20 units.
        Vector2 newPivot = new Vector2(0.5f, 0f);

        _icon.rectTransform.anchorMax = newPivot;
        _icon.rectTransform.anchorMin = newPivot;
        _icon.rectTransform.anchoredPosition = Vector2.up * 20f;
        _icon.rectTransform.pivot = new Vector2(0.5f, 0f);
    }

	public void OrientArrow(Vector2 pos) 
	{
		// Signed angle from straight up, counterclockwise positive; e.g. (-1, 0) gives 90 degrees and
		// (1, 0) gives -90.
		float angle = Vector2.SignedAngle (Vector2.up, pos.normalized);
		_arrowImage.rectTransform.localEulerAngles = new Vector3 (0f, 0f, angle);
	}

	public void SetBackgroundColor(Color color)
	{
		_background.color = color;
	}

	public void SetBackground(Sprite background, bool setNativeSize = false)
	{
		_background.sprite = background;
		// Stretches by default; the sized overload may turn aspect preservation back on.
		_background.preserveAspect = false;

		if (setNativeSize)
		{
			_background.SetNativeSize();
			RectTransform rt = _background.rectTransform;

			Vector2 newPivot = Vector2.one * 0.5f;
			_background.rectTransform.anchorMax = newPivot;
			rt.anchorMin = newPivot;
		}
	}

	/// <summary>
	/// Always applies native size first, then overrides whichever of width and height is positive.
	/// Example: width 200, height 0 keeps the native height, sets width to 200 and preserves
	/// aspect; both 0 leave the native size.
	/// </summary>
	public void SetBackground(Sprite background, float width, float height = 0)
	{
		SetBackground(background, setNativeSize: true);

		if (width > 0 || height > 0)
		{
			if (width <= 0 || height <= 0)
			{
				_background.preserveAspect = true;
			}

			Vector2 newSize = _background.rectTransform.sizeDelta;
			if (width > 0) newSize.x = width;
			if (height > 0) newSize.y = height;
			_background.rectTransform.sizeDelta = newSize;
		}
	}

	public void AddOnClickCallback(UnityEngine.Events.UnityAction callback)
	{
		// Awake may not have run yet, so the Button is fetched on demand.
		if (!_button)
		{
			_button = GetComponent<Button>();
		}

		_button.onClick.AddListener(callback);
	}

	public void RemoveOnClickCallback(UnityEngine.Events.UnityAction callback)
	{
		if (!_button)
		{
			_button = GetComponent<Button>();
		}

		_button.onClick.RemoveListener(callback);
	}

    void OnButtonClick()
    {
        // Feedback already played on press when either down event has a listener.
        if (_onButtonDown == null && OnButtonDown == null)
        {
            ShowClickFeedback();
        }

		// Every click event is raised, in array order.
		foreach (GameEvent gameEvent in _gameEventCallbacks)
        {
			gameEvent.Raise(this);
        }

    }

    void ShowClickFeedback()
    {
		if (_clickFeedbackTweenSequence != null)
		{
			// Completes the previous run before killing it, so scale, size and alpha reach their
			// end values rather than freezing mid-tween.
			_clickFeedbackTweenSequence.Kill(true);
		}

		// The punch returns to its starting scale, so starting at one keeps the resting scale at
		// one.
		_buttonRect.localScale = Vector3.one;

		Vector2 startSize = _buttonRect.sizeDelta;
		// Example: a 100x50 button with factor 1.5 grows the overlay to 150x75 as it fades.
		Vector2 endSize = startSize * _clickFeedbackSize;

		var color = _clickFeedbackImage.color;
		color.a = 1f;
		_clickFeedbackImage.color = color;
		var feedbackRect = _clickFeedbackImage.GetComponent<RectTransform>();
		feedbackRect.sizeDelta = startSize;

		_clickFeedbackTweenSequence = DOTween.Sequence();
		// A button scale of 0.9 gives a punch of -0.1, briefly shrinking the button toward 90% and
		// back within the duration.
		_clickFeedbackTweenSequence.Insert(0, _buttonRect.DOPunchScale(-Vector3.one * (1f - _clickFeedbackButtonScale), _clickFeedbackDuration, 1, 1f));
		_clickFeedbackTweenSequence.Insert(0, feedbackRect.DOSizeDelta(endSize, _clickFeedbackDuration));
		_clickFeedbackTweenSequence.Insert(0, _clickFeedbackImage.DOFade(0f, _clickFeedbackDuration));
    }

	public void Show(bool instant)
	{
		// Ends any feedback run so it stops changing the button once it is shown or hidden, and
		// any earlier fade so it cannot override this one.
		if (_clickFeedbackTweenSequence != null)
		{
			_clickFeedbackTweenSequence.Kill(true);
		}
		_canvasGroup.DOKill();

		if (instant)
		{
			_canvasGroup.alpha = 1f;
		}
		else
		{
			_canvasGroup.DOFade(1f, 0.25f);
		}

		// Input switches on at once, even while the fade is still running.
		_canvasGroup.interactable = true;
		_canvasGroup.blocksRaycasts = true;
	}

	public void Hide(bool instant)
	{
		if (_clickFeedbackTweenSequence != null)
		{
			_clickFeedbackTweenSequence.Kill(true);
		}
		_canvasGroup.DOKill();

		if (instant)
		{
			_canvasGroup.alpha = 0f;
		}
		else
		{
			_canvasGroup.DOFade(0f, 0.25f);
		}

		_canvasGroup.interactable = false;
		_canvasGroup.blocksRaycasts = false;
	}

	public void Interactable(bool canInteract)
	{
		_canvasGroup.DOKill();
		_canvasGroup.interactable = canInteract;
		_canvasGroup.blocksRaycasts = canInteract;

		// Non-interactive buttons show at half opacity; alpha is set directly, with no fade.
		if (canInteract)
		{
			_canvasGroup.alpha = 1f;
		}
		else
		{
			_canvasGroup.alpha = 0.5f;
		}
	}

	void _radialMenu_OnSelectedChanged ()
	{
		// The arrow shows only while this button is the menu's selection.
		if (_radialMenu.Selected.StandardButton == this)
		{
			_arrowImage.gameObject.SetActive (true);
		} 
		else 
		{
			_arrowImage.gameObject.SetActive (false);
		}
	}
}
