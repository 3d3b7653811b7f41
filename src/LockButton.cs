/*
 * Between its hold and release GameEvents, shows a lock area. Moving the pointer into that area
 * locks the button, slides it to _lockedPos and waits for the next press. That press unlocks the
 * button, ends the hold and slides it back to _normalPos.
 */
using System;
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class LockButton : MonoBehaviour
{
	[SerializeField] private CanvasGroup _canvasGroup;
	[SerializeField] private TapHoldButton _button;
	[SerializeField] private RectTransform _lockArea;

	[Space]
	[SerializeField] private GameEvent _holdEvent;
	[SerializeField] private GameEvent _releaseEvent;

	[SerializeField] private Vector2 _normalPos;
	[SerializeField] private Vector2 _lockedPos;
	
	private bool _canLock;

	private void Awake()
	{
		_canvasGroup.alpha = 0f;
		_holdEvent.AddAction(this, OnHoldEvent);
		_releaseEvent.AddAction(this, OnReleaseEvent);
	}

	private void OnHoldEvent(UnityEngine.Object sender)
	{
		_canvasGroup.alpha = 1f;
		_canLock = true;
	}

	private void OnReleaseEvent(UnityEngine.Object sender)
	{
		_canvasGroup.alpha = 0f;
		_canLock = false;
	}

	void Update()
	{
		if (!_canLock)
			return;

		if (RectTransformUtility.RectangleContainsScreenPoint(_lockArea, Input.mousePosition))
		{
			Lock();
		}
	}

	private void Lock()
	{
		// Clearing the flag first makes Lock run only once per hold.
		_canLock = false;
		_button.Locked = true;
		_button.PointerDownAction += PointerDownAction;
		var rect = _button.GetComponent<RectTransform>();
		rect.DOAnchorPos(_lockedPos, 0.2f).SetEase(Ease.OutBack);
	}

	private void PointerDownAction(PointerEventData eventData)
	{
		// Unsubscribing makes this handler one-shot. TapHoldButton calls it and then returns while
		// Locked, so the unlocking press starts no new hold. ManualHoldStopAction then raises the
		// stop that the release skipped while locked.
		_button.PointerDownAction -= PointerDownAction;
		_button.Locked = false;
		_button.ManualHoldStopAction();
		var rect = _button.GetComponent<RectTransform>();
		rect.DOAnchorPos(_normalPos, 0.2f).SetEase(Ease.OutBack);
		
		_canLock = false;
		_canvasGroup.alpha = 0.0f;
	}
}
