/*
 * Closes a dialog. Input is blocked right away; then the dialog either hides at once for sideways
 * navigation or shrinks to zero scale after a delay and is deactivated.
 */
using DG.Tweening;
using UnityEngine;

[RequireComponent( typeof( CanvasGroup ) )]
public class DefaultDialogCloser : MonoBehaviour, ICloseDialogHandler
{
	[SerializeField]
	private float _delay;

	[SerializeField]
	private bool _ignoreHierarchyDown;

	[SerializeField]
	private float _duration = 0.25f;

	public void OnCloseDialog( UIEventRaiseData raiseData,
							   UIHierarchyDirection      direction )
	{
		GetComponent<CanvasGroup>().interactable = false;

		// With the flag set and a Down direction, the dialog stays visible but non-interactive.
		if ( _ignoreHierarchyDown && direction == UIHierarchyDirection.Down )
			return;

		if ( direction == UIHierarchyDirection.Side )
		{
			gameObject.SetActive( false );
			// Scale is restored so the dialog appears at full size if it is later opened without
			// animation.
			transform.localScale = Vector3.one;
		}
		else
		{
			transform.DOScale( Vector3.zero, _duration )
				.SetEase( Ease.OutQuad )
				.SetDelay( _delay )
				.OnComplete( () => { gameObject.SetActive( false ); } );
		}
	}
}
