/*
 * Shrinks a target transform to _downScale while a Selectable is pressed and tweens it back to
 * full size on release. It also restores the scale when the pressed pointer leaves and shrinks it
 * again when the pointer re-enters. Tweens run only while the Selectable is enabled and
 * interactable.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


[RequireComponent(typeof(Selectable))]
public class OnButtonDownScale : MonoBehaviour, IPointerDownHandler, IPointerExitHandler, IPointerUpHandler, IPointerEnterHandler
{
	[SerializeField] private Transform _target;
    [SerializeField] private Vector3 _downScale = new Vector3(0.8f, 0.8f, 1);
    [SerializeField] private float _duration = 0.2f;

    private bool _isDown;
    
    public Transform Target
    {
	    get
	    {
		    // Falls back lazily, so an unassigned or destroyed target uses this object's
		    // transform.
		    if (!_target)
			    _target = transform;
		
		    return _target;
	    }
	    set { _target = value; }
    }

    private void AnimateDown()
    {
	    if (Helpers.IsEnabledAndInteractable(this.GetComponent<Selectable>()))
	    {
		    Target.DOScale(_downScale, _duration);
	    }
    }

    private void AnimateUp()
    {
	    if (Helpers.IsEnabledAndInteractable(this.GetComponent<Selectable>()))
	    {
		    Target.DOScale(Vector3.one, _duration);
	    }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
	    _isDown = true;
	    AnimateDown();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
	    if (!_isDown)
		    return;
	    
	    _isDown = false;
	    AnimateUp();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
	    if (!_isDown)
		    return;
	    
	    // Exit restores the scale but keeps _isDown, so re-entering before release shrinks the
	    // target again.
	    AnimateUp();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
	    if (!_isDown)
		    return;
	    
	    AnimateDown();
    }
}
