/*
 * Restarts a half-second pop-in scale from zero each time the object is enabled.
 */
using DG.Tweening;
using UnityEngine;

public class PopInOnEnable : MonoBehaviour
{
	private void OnEnable()
	{
		DOTween.Kill(this, true);

		transform.localScale = Vector3.zero;
		transform.DOScale(Vector3.one, 0.5f)
				 .SetEase(Ease.OutBack)
				 .SetId(this);
	}
}
