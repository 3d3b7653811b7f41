/*
 * Switches a ring-and-arrow marker between a highlighted and a normal look. The first colour of
 * each Color2 pair is used for highlighted and the second for normal, and the change is applied
 * either instantly or with 0.25 s DOTween tweens.
 */
using DG.Tweening;
using UnityEngine;

public class AttachmentPointPreview : MonoBehaviour
{
	private Color2 _ringColors;
	private Color2 _arrowColors;

	[SerializeField]
	private Transform _ringTransform = null;
	[SerializeField]
	private Renderer _ringRenderer = null;
	private Material _ringMaterial;

	[SerializeField]
	private Renderer _arrowRenderer = null;
	private Material _arrowMaterial;

	private bool _highLighted;

	//-----------------------------------------------------
	private void Awake()
	{
		// Renderer.material gives this object its own material instance, so colour changes don't
		// affect other renderers.
		_ringMaterial = _ringRenderer.material;
		_arrowMaterial = _arrowRenderer.material;
	}

	//-----------------------------------------------------
	public void Setup(Color2 rc, Color2 ac)
	{
		_ringColors = rc;
		_arrowColors = ac;

		//Force a swap
		_highLighted = true;
		Highlight(false, false);
	}
	
	//-----------------------------------------------------
	public void Highlight(bool b, bool tween = true)
	{
		//Return/Ignore if already highlight (b)
		if(_highLighted == b)
		{
			return;
		}

		_highLighted = b;

		//Cleanup first
		DOTween.Kill(this, false);

		// Every tween uses this object as its id, so the Kill above can stop unfinished tweens,
		// without completing them, before new ones start.
		if(tween)
		{
			float time = 0.25f;
			_ringMaterial.DOColor(b ? _ringColors.ca : _ringColors.cb, time).SetId(this);
			_ringTransform.DOScale(b ? 1.2f : 1, time).SetEase(b ? Ease.OutBack : Ease.InOutBack).SetId(this);
			_arrowMaterial.DOColor(b ? _arrowColors.ca : _arrowColors.cb, time).SetId(this);
		}
		else
		{
			_ringMaterial.color = b ? _ringColors.ca : _ringColors.cb;
			_ringTransform.localScale = Vector3.one * (b ? 1.2f : 1f);
			_arrowMaterial.color = b ? _arrowColors.ca : _arrowColors.cb;
		}	
	}
}
