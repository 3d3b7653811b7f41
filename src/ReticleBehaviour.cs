/*
 * Shows the reticle object that matches the current state and hides the other two; Undefined hides
 * all three.
 */
using UnityEngine;

public class ReticleBehaviour : MonoBehaviour
{
	[SerializeField] private GameObject _reticleActive;
	[SerializeField] private GameObject _reticleInactive;
	[SerializeField] private GameObject _reticleHold;

	public State CurrentState => _currentState;
	private State _currentState;

	public enum State
	{
		Undefined,

		Inactive,
		Active,

		Holding,
	}

		
	private void Awake()
	{
		// The field starts at Undefined, so the equality check never skips this first call and the
		// objects are always set.
		SetState(State.Inactive);
	}

	public void SetState(State newState)
	{
		if (newState == _currentState) return;

		_currentState = newState;

		_reticleActive.SetActive(_currentState == State.Active);
		_reticleInactive.SetActive(_currentState == State.Inactive);
		_reticleHold.SetActive(_currentState == State.Holding);
	}
}
