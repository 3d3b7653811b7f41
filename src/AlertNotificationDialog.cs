/*
 * Slides a background image in from the nearer side of the screen on open and back out on close,
 * adding these tweens to the base dialog sequences. Awake records the image's resting local X and
 * whether the dialog sits in the left half of the screen. GetBackgroundOffset turns that into a
 * signed travel distance that both animations use.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class AlertNotificationDialog : AlertDialog
{
    [SerializeField]
    protected Image _background;

    private float _backgroundX;
    private bool _anchoredLeft = false;

    protected override void Awake()
    {
        base.Awake();

        _backgroundX = _background.transform.localPosition.x;

        // A null camera converts the position as for a screen-space overlay canvas.
        if (RectTransformUtility.WorldToScreenPoint(null, transform.position).x <= Screen.width * .5f)
        {            
            _anchoredLeft = true;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        _background = null;
    }

    protected override Sequence OpenDialog(UIEventRaiseData data, UIHierarchyDirection direction)
    {
        CanvasGroup bgCG = _background.GetOrAddComponent<CanvasGroup>();
        bgCG.interactable = false;
        bgCG.alpha = 0f;

        Sequence sequence = base.OpenDialog(data, direction);
        float maxOffset = 0f;

        // The tween runs v from 1 to 0, lerping from the offscreen position back to the resting X.
        // The background stays hidden until the width gives a non-zero offset, and maxOffset keeps
        // the largest travel seen in the first offset's direction, so the slide never shortens
        // mid-way.
        sequence.Append(
            DOVirtual.Float(1f, 0f, 0.65f, v =>
            {
                float offset = GetBackgroundOffset();

                if (Mathf.Abs(offset) > 0f)
                {
                    if (maxOffset == 0f) 
                        maxOffset = offset;

                    if (maxOffset < 0f)
                        maxOffset = Mathf.Min(offset, maxOffset);
                    else if (maxOffset > 0f)
                        maxOffset = Mathf.Max(offset, maxOffset);

                    _background.transform.SetLocalPositionX(Mathf.Lerp(_backgroundX, _backgroundX + maxOffset, v));

                    if (!bgCG.interactable)
                    {
                        bgCG.interactable = true;
                        bgCG.alpha = 1f;
                    }
                }                
            })
            .SetEase(Ease.OutCirc)
        );

        return sequence;
    }

    protected override Sequence CloseDialog(UIEventRaiseData data, UIHierarchyDirection direction)
    {        
        // Stops the auto-close timer so it cannot call CloseSelf again during the slide out.
        StopAllCoroutines();

        float offset = GetBackgroundOffset();
        Sequence sequence = base.CloseDialog(data, direction);
        sequence.Join(
            _background.transform.DOLocalMoveX(_backgroundX + offset, 0.65f)
            .SetEase(Ease.InCirc)
            );
        return sequence;
    }

    private float GetBackgroundOffset()
    {
        // Travel is 1.25 times the image width, negative when anchored left: a 400-wide image
        // moves 500 to the right, or -500 to the left.
        float offset = _background.rectTransform.sizeDelta.x * 1.25f;
        if (_anchoredLeft) offset *= -1;
        return offset;
    }

    protected override AlertDialogQueueData ConstructAlertDialogQueueItem()
    {
        return new AlertDialogQueueData(this);
    }
}
