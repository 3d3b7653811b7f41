/*
 * Plays a particle effect, plus an optional named sound, whenever the linked interactable is
 * clicked. The subscription follows the component's enabled state and is only made for clickable
 * interactables.
 */
using UnityEngine;

public class ParticleOnInteractableClick : MonoBehaviour
{
	#region VARIABLES
	[SerializeField]
	private Interactable _interactable = null;

	[SerializeField] private ParticleSystem _particleEffect = null;

	[SerializeField]
	private string _audioEffect = null;

	[SerializeField]
	private bool _spammable = true;
	#endregion

	#region LIFECYCLE
	/// <summary>
	/// Fills missing references from this object and its children when the component is reset in
	/// the editor.
	/// </summary>
	private void Reset()
	{
		if (_interactable == null)
		{
			_interactable = GetComponent<Interactable>();
		}

		if (_particleEffect == null)
		{
			_particleEffect = GetComponentInChildren<ParticleSystem>();
		}
	}

	private void OnEnable()
	{
		if (_interactable.IsClickable())
		{
			_interactable.OnClicked += OnClick;
		}
	}

	private void OnDisable()
	{
		if (_interactable != null && _interactable.IsClickable())
		{
			_interactable.OnClicked -= OnClick;
		}
	}
	#endregion

	#region PRIVATE_FUNCTIONS
	private void OnClick()
	{
		// With spamming off, a click while the effect is still playing is ignored; an empty sound
		// name skips the audio.
		if (!_spammable && _particleEffect.isPlaying)
		{
			return;
		}

		_particleEffect.Play();

		if (_audioEffect.Length > 0)
		{
			AudioController.Play(_audioEffect, transform.position, null);
		}
	}
	#endregion
}
