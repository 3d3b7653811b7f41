/*
 * Announces newly achieved scrapbook photos with a banner showing the photo's hint and thumbnail.
 * Awake subscribes to every ScrapbookPhoto achievement the AchievementsManager returns. An
 * achievement stores the photo in _nextScrapbookPhoto and calls OpenSelf.
 * ConstructAlertDialogQueueItem packs the current _nextScrapbookPhoto into a queue entry.
 * OnOpenFromQueue reads the photo back from that entry rather than from the field, fills text and
 * image, and only then runs the base open. OpenDialog drops the polaroid in from double scale with
 * a fade.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScrapbookPhotoAlertDialog : AlertBannerDialog
{
    [SerializeField]
    private RectTransform _polaroid;

    [SerializeField]
    private RawImage _photo;

    private ScrapbookPhoto _scrapbookPhoto;

    private ScrapbookPhoto _nextScrapbookPhoto;

    protected override void Awake()
    {
        base.Awake();

        List<ScrapbookPhoto> scrapbookPhotos = AchievementsManager.Instance.GetAchievements<ScrapbookPhoto>();
        for (int i = scrapbookPhotos.Count - 1; i >= 0; i--)
        {
            scrapbookPhotos[i].OnAchieved += scrapbookPhoto_OnAchieved;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Unsubscribing happens only when AchievementsManager reports its singleton available.
        if (AchievementsManager.isSingletonAvailable)
        {
            List<ScrapbookPhoto> scrapbookPhotos = AchievementsManager.Instance.GetAchievements<ScrapbookPhoto>();
            for (int i = scrapbookPhotos.Count - 1; i >= 0; i--)
            {
                scrapbookPhotos[i].OnAchieved -= scrapbookPhoto_OnAchieved;
            }
        }

        _polaroid = null;
        _photo = null;
    }

    private void Setup(ScrapbookPhoto photo)
    {
        // A null photo leaves the previous text and texture in place.
        if (photo)
        {
            SetText(string.Format("what a beautiful snap of <b>{0}!</b>", photo.Hint));
            _photo.texture = photo.Thumbnail;
        }
    }

    private void scrapbookPhoto_OnAchieved(Achievement achievement)
    {
        // The as-cast yields null for a non-ScrapbookPhoto achievement, which Setup then ignores.
        _nextScrapbookPhoto = achievement as ScrapbookPhoto;
        OpenSelf();
    }

    public override void OnOpenFromQueue(AlertDialogQueueData queueData)
    {
        // The cast expects an entry built by this dialog's ConstructAlertDialogQueueItem. Content
        // is set before the base call.
        Setup((queueData as ScrapbookPhotoAlertDialogQueueData).ScrapbookPhoto);

        base.OnOpenFromQueue(queueData);
    }

    protected override Sequence OpenDialog(UIEventRaiseData data = new UIEventRaiseData(), UIHierarchyDirection direction = UIHierarchyDirection.Any)
    {
        // The polaroid starts at double size and transparent. After a 0.15 s pause, it fades in
        // over 0.2 s while scaling to 1 over 0.25 s.
        _polaroid.localScale = Vector3.one * 2f;
        CanvasGroup group = _polaroid.GetOrAddComponent<CanvasGroup>();
        group.alpha = 0f;

        Sequence s = base.OpenDialog(data, direction);

        s.AppendInterval(0.15f);
        s.Append(group.DOFade(1f, 0.2f).SetEase(Ease.Linear));
        s.Join(_polaroid.DOScale(1f, 0.25f).SetEase(Ease.InCirc));

        return s;
    }

    protected override AlertDialogQueueData ConstructAlertDialogQueueItem()
    {
        return new ScrapbookPhotoAlertDialogQueueData(this, _nextScrapbookPhoto);
    }

}
