/*
 * Fades a CanvasGroup in when one UIEvent is raised and out when another is raised, deactivating
 * the object after a fade-out. Each new fade kills the previous tween without completing it, so an
 * interrupted fade's completion never runs. Optionally, the alpha is reset to zero whenever the
 * object is disabled.
 */
using DG.Tweening;
using UnityEngine;

[RequireComponent( typeof( CanvasGroup ) )]
public class ActiveSwitchFadeOnEvent : MonoBehaviour
{
	[SerializeField]
	private UIEvent _onSetActive;

	[SerializeField]
	private UIEvent _onSetInactive;

	[SerializeField]
	private float _duration = 0.25f;

	[SerializeField]
	private bool _updateAlphaOnDisable;
	
	private Tweener _activeTweener;
	
	private void Awake()
	{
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

	private void OnDisable()
	{
		// Makes the next fade-in start from fully transparent rather than from whatever alpha was
		// left.
		if ( _updateAlphaOnDisable )
			GetComponent<CanvasGroup>().alpha = 0;
	}

	private void SetActive( UIEventRaiseData raiseData )
	{
		KillActiveTweener();

		gameObject.SetActive( true );
		CanvasGroup canvasGroup = GetComponent<CanvasGroup>();

		// DOFade starts from the current alpha, so a fade-in that interrupts a fade-out rises from
		// the partly faded value.
		_activeTweener = canvasGroup.DOFade( 1.0f, _duration )
			.OnComplete( () =>
			             {
				             canvasGroup.interactable = true;
				             _activeTweener = null;
			             } );
	}

	private void SetInactive( UIEventRaiseData raiseData )
	{
		KillActiveTweener();

		CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
		canvasGroup.interactable = false;

		_activeTweener = canvasGroup.DOFade( 0.0f, _duration )
			.OnComplete( () =>
			             {
				             gameObject.SetActive( false );
				             _activeTweener = null;
			             } );
	}

	private void KillActiveTweener()
	{
		if ( _activeTweener != null )
		{
			_activeTweener.Kill( false );
			_activeTweener = null;
		}
	}
}
