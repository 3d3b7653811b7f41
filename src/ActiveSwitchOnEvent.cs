/*
 * Activates or deactivates its GameObject at once, with no animation, when one of two UIEvents is
 * raised. FormerlySerializedAs keeps scene references that were saved under the older field names.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class ActiveSwitchOnEvent : MonoBehaviour
{
	[FormerlySerializedAs( "_setActiveEvent" )]
	[SerializeField]
	private UIEvent _onSetActive;

	[FormerlySerializedAs( "_setInactiveEvent" )]
	[SerializeField]
	private UIEvent _onSetInactive;

	private void Awake()
	{
		// Either event may be left unassigned; only the assigned ones are subscribed and later
		// removed.
		if ( _onSetActive )
			_onSetActive.AddAction( SetActive, this );

		if ( _onSetInactive )
			_onSetInactive.AddAction( SetInactive, this );
	}

	private void OnDestroy()
	{
		if ( _onSetActive )
			_onSetActive.RemoveAction( SetActive );

		if ( _onSetInactive )
			_onSetInactive.RemoveAction( SetInactive );
	}

	private void SetActive( UIEventRaiseData obj )
	{
		gameObject.SetActive( true );
	}

	private void SetInactive( UIEventRaiseData obj )
	{
		gameObject.SetActive( false );
	}
}
