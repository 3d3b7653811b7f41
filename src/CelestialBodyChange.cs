/*
 * Switches a scene between sun and moon whenever any of the interactables is clicked. The
 * interactables array is indexed by state: element 0 is the sun and element 1 the moon. Each
 * switch is a DOTween sequence that moves and shrinks the outgoing body, brings in the new one and
 * tweens the night shader value. Awake applies the start state instantly with no animation.
 */
using DG.Tweening;
using UnityEngine;

public class CelestialBodyChange : MonoBehaviour
{
	private enum CelestialBodyState
	{
		Sun,
		Moon
	}

	[SerializeField]
	private Interactable[] _interactables;

	[SerializeField]
	[Space(8f)]
	private SetGlobalShaderValues _setGlobalShaderValues;

	[SerializeField]
	[Space(8f)]
	private CelestialBodyState _startState;

	private CelestialBodyState _currentState;

	[SerializeField]
	[Space(8f)]
	private Transform _shownPos;

	[SerializeField]
	private Transform _hiddenPos;

	private Sequence _sequence;

	private void Awake()
	{
		foreach (Interactable interactable in _interactables)
		{
			interactable.OnClicked += Toggle;
		}
		SetState(_startState, instant: true);
	}

	private void Toggle()
	{
		if (_currentState == CelestialBodyState.Sun)
		{
			SetState(CelestialBodyState.Moon);
		}
		else
		{
			SetState(CelestialBodyState.Sun);
		}
	}

	/// <summary>
	/// Ignores the request while a sequence is running. Timeline: the hidden body leaves over 0 to
	/// 0.75 s; the shown body arrives over 1 to 1.75 s. The night value tweens over 0.25 s, from 0
	/// to 1 starting at 0.5 s for Moon, or from 1 to 0 starting at 1 s for Sun.
	/// </summary>
	private void SetState(CelestialBodyState state)
	{
		Interactable shownBody = _interactables[(int)state];
		Interactable hiddenBody = _interactables[1 - (int)state];
		if (_sequence != null)
		{
			return;
		}
		_sequence = DOTween.Sequence();
		_sequence.Insert(state == CelestialBodyState.Moon ? 0.5f : 1f, DOVirtual.Float(1 - (int)state, (int)state, 0.25f, delegate(float value)
		{
			_setGlobalShaderValues.SetNightValue01(value);
		}));
		_sequence.Insert(0f, hiddenBody.transform.DOMove(_hiddenPos.position, 0.75f).SetEase(Ease.InBack));
		_sequence.Insert(0.1f, hiddenBody.transform.DOScale(0f, 0.65f));
		_sequence.Insert(1f, shownBody.transform.DOMove(_shownPos.position, 0.75f).SetEase(Ease.OutBack));
		_sequence.Insert(1f, shownBody.transform.DOScale(1f, 0.65f));
		// Clearing the sequence at the end is what re-enables toggling.
		_sequence.AppendCallback(delegate
		{
			_sequence = null;
		});
		_currentState = state;
	}

	private void SetState(CelestialBodyState state, bool instant)
	{
		if (!instant)
		{
			SetState(state);
			return;
		}
		Interactable shownBody = _interactables[(int)state];
		Interactable hiddenBody = _interactables[1 - (int)state];
		shownBody.transform.localScale = Vector3.one;
		shownBody.transform.position = _shownPos.position;
		hiddenBody.transform.localScale = Vector3.zero;
		hiddenBody.transform.position = _hiddenPos.position;
		// The instant path writes the global night float directly as 0 for Sun or 1 for Moon.
		Shader.SetGlobalFloat("_GobalNightValue", (int)state);
		_currentState = state;
	}
}
