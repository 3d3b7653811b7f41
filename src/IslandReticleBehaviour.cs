/*
 * Swaps a UI reticle image between an active and an inactive sprite according to a four-value
 * state, and raises one of two game events whenever the state changes. Awake shows the inactive
 * sprite, finds a lock button if none is assigned and makes the reticle ignore raycasts. Start
 * raises the not-interactable event once. Entering the holding state also triggers the lock
 * button's hold handler.
 */
using UnityEngine;
using UnityEngine.UI;

public class IslandReticleBehaviour : MonoBehaviour
{
	[SerializeField] private Image _reticle;
	[SerializeField] private Sprite _reticleActive;
	[SerializeField] private Sprite _reticleInactive;

	[SerializeField] private UFOLockButton _ufoLockButton;

	[SerializeField, Space] private GameEvent _onInteractable;
	[SerializeField] private GameEvent _onNotInteractable;

	public State CurrentState => _currentState;
	private State _currentState;

	public enum State
	{
		Undefined,

		Inactive,
		CanInteract,
		IsHolding,
	}


	private void Awake()
	{
		SetReticleSprite(_reticleInactive);

		if (!_ufoLockButton) _ufoLockButton = FindObjectOfType<UFOLockButton>();

		this.GetOrAddComponent<CanvasGroup>().blocksRaycasts = false;
	}

	private void Start()
	{
		if (_onNotInteractable) _onNotInteractable.Raise(this);
	}

	public void SetState(State newState)
	{
		// Repeated states are ignored, so the events fire only on changes; the field starts at
		// Undefined, so the first Inactive call still raises the not-interactable event again.
		if (newState == _currentState) return;
		
		_currentState = newState;

		switch (_currentState)
		{
			case State.CanInteract:
			case State.IsHolding:
				SetReticleSprite(_reticleActive);
				if (_onInteractable) _onInteractable.Raise(this);
				break;
			
			case State.Undefined:
			case State.Inactive:
			default:
				SetReticleSprite(_reticleInactive);
				if (_onNotInteractable) _onNotInteractable.Raise(this);
				break;
		}

		// Holding has already shown the active sprite and raised the interactable event in the
		// switch above.
		if (_currentState == State.IsHolding)
		{
			_ufoLockButton.OnHoldEvent(null);
		}
	}

	void SetReticleSprite(Sprite sprite)
	{
		_reticle.sprite = sprite;
		// Resizes the image to the new sprite's own pixel size.
		_reticle.SetNativeSize();
	}
}
