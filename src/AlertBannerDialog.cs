/*
 * Adds a banner animation to the alert dialog's open and close sequences. The background slides
 * from just outside the dialog's rect to its resting local Y and back out, while the border fades
 * through a CanvasGroup. Awake captures the resting Y, and both tweens are joined to the sequence
 * the base class returns, so they run alongside its own animation.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class AlertBannerDialog : AlertDialog
{
    [SerializeField] Image _background;
    [SerializeField] Image _border;
    float _backgroundY;

    protected override void Awake()
    {
        base.Awake();
        _backgroundY = _background.transform.localPosition.y;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        _background = null;
        _border = null;
    }

    protected override Sequence OpenDialog(UIEventRaiseData data, UIHierarchyDirection direction)
    {
        // The background is placed at its outside position before the sequence is built, so the
        // slide starts from there.
        _background.transform.SetLocalPositionY(_backgroundY + GetBackgroundOffset());

        CanvasGroup cg = _border.GetOrAddComponent<CanvasGroup>();
        // The border starts fully transparent and fades in with the open sequence.
        cg.alpha = 0;

        Sequence sequence = base.OpenDialog(data, direction);

        //Background
        sequence.Join(_background.transform
            .DOLocalMoveY(_backgroundY, 0.35f)
            .SetEase(Ease.OutBack));

        //Border
        sequence.Join(cg.DOFade(1, 0.2f)
          .SetEase(Ease.Linear));

        return sequence;
    }

    protected override Sequence CloseDialog(UIEventRaiseData data, UIHierarchyDirection direction)
    {
        StopAllCoroutines();

        float backgroundOffset = GetBackgroundOffset();
        CanvasGroup cg = _border.GetOrAddComponent<CanvasGroup>();

        Sequence sequence = base.CloseDialog(data, direction);

        //Background
        sequence.Join(_background.transform
            .DOLocalMoveY(_backgroundY + backgroundOffset, 0.25f)
            .SetEase(Ease.InCirc));

        //Border
        sequence.Join(cg.DOFade(0, 0.2f)
          .SetEase(Ease.Linear));

        return sequence;
    }

    float GetBackgroundOffset()
    {
        // Example: a rect height of 200 with a pivot y of 0.5 gives -220, so the background sits
        // 220 units below its resting Y. A pivot y of 1 gives +220, which places it above.
        float offset = (transform as RectTransform).rect.height * 1.1f;
        if ((transform as RectTransform).pivot.y <= 0.5f)
            offset *= -1;
        return offset;
    }

    protected override AlertDialogQueueData ConstructAlertDialogQueueItem()
    {
        return new AlertDialogQueueData(this);
    }
}
