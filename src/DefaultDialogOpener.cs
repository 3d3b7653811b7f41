/*
 * Opens a dialog by activating it. For sideways navigation, or an ignored upward move, it is made
 * interactive immediately. Otherwise it grows from zero to full scale after a delay and accepts
 * input once the growth finishes.
 */
using DG.Tweening;
using UnityEngine;

[RequireComponent( typeof( CanvasGroup ) )]
public class DefaultDialogOpener : MonoBehaviour, IOpenDialogHandler
{
	[SerializeField]
	private bool _ignoreHierarchyUp;

	[SerializeField]
	private float _duration = 0.25f;

	[SerializeField]
	private float _delay = 0.25f;

	public void OnOpenDialog( UIEventRaiseData raiseData,
							  UIHierarchyDirection      direction )
	{
		gameObject.SetActive( true );

		CanvasGroup group = GetComponent<CanvasGroup>();
		if ( _ignoreHierarchyUp &&
			 direction == UIHierarchyDirection.Up )
		{
			// The scale is left as it is here, so a dialog skipped on its way down keeps its
			// current size.
			group.interactable = true;
		}
		else if ( direction == UIHierarchyDirection.Side )
		{
			group.interactable = true;
			transform.localScale = Vector3.one;
		}
		else
		{
			transform.DOScale( Vector3.one, _duration )
				.SetEase( Ease.OutQuad )
				.SetDelay( _delay )
				.ChangeStartValue( Vector3.zero )
				.OnComplete( () => { group.interactable = true; } );
		}
	}
}
