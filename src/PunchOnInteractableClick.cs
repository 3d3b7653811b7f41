/*
 * Plays a scale punch on a chosen transform, plus an optional named sound, when the linked
 * interactable is clicked. The properties let other code set the punch target and the sound. The
 * click handler is attached once in Start, and only if the interactable is clickable.
 */
using DG.Tweening;
using UnityEngine;

public class PunchOnInteractableClick : MonoBehaviour
{
	#region PUBLIC_VARIABLES
	public Transform PunchTransform
	{
		set => _punchTransform = value;
	}

	public string AudioEffect
	{
		set => _audioEffect = value;
	}
	#endregion

	#region PRIVATE_VARIABLES
	[SerializeField]
	private Interactable _interactable = null;

	[SerializeField]
	private Transform _punchTransform = null;

	[SerializeField]
	private string _audioEffect = null;

	[SerializeField]
	private Vector3 _punchAmount = new Vector3(0.25f, -0.25f, 0.25f);

	[SerializeField]
	private bool _spammable = true;
	#endregion

	#region LIFECYCLE
	private void Reset()
	{
		if (_interactable == null)
		{
			_interactable = GetComponent<Interactable>();
		}
	}

	private void Start()
	{
		if (_interactable.IsClickable())
		{
			_interactable.OnClicked += OnClick;
		}
	}
	#endregion

	#region PRIVATE_FUNCTIONS
	private void OnClick()
	{
		if (!_spammable && DOTween.IsTweening(this))
		{
			return;
		}

		// Completing the previous punch first restores its scale before the new 0.25-second punch
		// starts; with spamming off, clicks during a punch are ignored.
		DOTween.Kill(this, true);
		_punchTransform.DOPunchScale(_punchAmount, 0.25f, 10, 1f)
				.SetId(this);

		if(_audioEffect.Length > 0)
		{
			AudioController.Play(_audioEffect, transform);
		}
	}
	#endregion
}
