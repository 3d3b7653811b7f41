/*
 * Fades a CanvasGroup in or out when a dialog event opens or closes, and deactivates the object
 * once a fade-out ends. _activeOnOpen chooses which of the two events fades in. One stored tween
 * handle makes each new fade kill the previous one, so a stale completion cannot deactivate the
 * object or enable input. Input is turned on only after a fade-in finishes and turned off at once
 * when a fade-out begins.
 */
using DG.Tweening;
using UnityEngine;

[RequireComponent( typeof( CanvasGroup ) )]
public class ActiveSwitchFadeOnDialogEvent : MonoBehaviour
{
	[SerializeField]
	private UIDialogEvent _dialogEvent;

	[SerializeField]
	private bool _activeOnOpen;

	[SerializeField]
	private float _duration = 0.25f;
	
	private Tweener _activeTweener;
	
	private void Start()
	{
		if ( _dialogEvent )
		{
			_dialogEvent.OpenListeners.Add( OnOpen );
			_dialogEvent.CloseListeners.Add( OnClose );
		}
	}

	private void OnDestroy()
	{
		if ( _dialogEvent )
		{
			_dialogEvent.OpenListeners.Remove( OnOpen );
			_dialogEvent.CloseListeners.Remove( OnClose );
		}
		
		_dialogEvent = null;
	}

	private void OnOpen( UIEventRaiseData arg1,
						 UIHierarchyDirection              arg2 )
	{
		if ( _activeOnOpen )
			SetActive();
		else
			SetInactive();
	}

	private void OnClose( UIEventRaiseData arg1,
						  UIHierarchyDirection              arg2 )
	{
		if ( _activeOnOpen )
			SetInactive();
		else
			SetActive();
	}
	
	private void SetActive()
	{
		KillActiveTweener();

		// The object is activated before fading so the fade-in is visible.
		gameObject.SetActive( true );
		CanvasGroup canvasGroup = GetComponent<CanvasGroup>();

		_activeTweener = canvasGroup.DOFade( 1.0f, _duration )
			.OnComplete( () =>
			             {
				             canvasGroup.interactable = true;
				             _activeTweener = null;
			             } );
	}

	private void SetInactive()
	{
		KillActiveTweener();

		CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
		// Input is blocked immediately, so clicks during the fade-out are ignored.
		canvasGroup.interactable = false;

		_activeTweener = canvasGroup.DOFade( 0.0f, _duration )
			.OnComplete( () =>
			             {
				             gameObject.SetActive( false );
				             _activeTweener = null;
			             } );
	}
	
	private void  KillActiveTweener()
	{
		if ( _activeTweener != null )
		{
			// Kill(false) stops the tween without jumping to its end or running OnComplete, so an
			// interrupted fade-out never hides the object.
			_activeTweener.Kill( false );
			_activeTweener = null;
		}
	}
}
