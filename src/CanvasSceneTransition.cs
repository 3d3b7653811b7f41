/*
 * Fades two canvas groups in to hide scene loads and out to reveal the new scene.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class CanvasSceneTransition : SceneTransitionBase
{
	[SerializeField]
	private CanvasGroup _canvasGroup;

	[SerializeField]
	private CanvasGroup _fillCanvasGroup;

	[SerializeField]
	private float _duration = .5f;

	public override void HideScreen(Action onHideFinished)
	{
		// Keeps the overlay alive across the scene load that onHideFinished starts; ShowScreen
		// later destroys it.
		DontDestroyOnLoad(gameObject);
		_canvasGroup.alpha = 0.0f;
		_canvasGroup.DOFade(1.0f, _duration).OnComplete(() => onHideFinished());
		_fillCanvasGroup.alpha = 0.0f;
		// The fill fades in half the time, 0.25 seconds by default; only the main fade reports
		// completion.
		_fillCanvasGroup.DOFade(1.0f, _duration * 0.5f);
	}

	public override void ShowScreen(Action onShowFinished)
	{
		_fillCanvasGroup.DOFade(0.0f, _duration * 0.5f);
		_canvasGroup.DOFade(0.0f, _duration).OnComplete(() =>
		{
			onShowFinished();

			Destroy(gameObject);
		});
	}
}
