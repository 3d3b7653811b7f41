/*
 * Shows a banner for each badge the achievements manager reports as achieved. An achievement
 * stores the badge and calls OpenSelf, and the queue item captures that badge, so several badges
 * earned close together each keep their own. When the queue opens an item, Setup applies that
 * badge's sprite and name before the open animation scales and fades the badge in.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public class BadgeAlertDialog : AlertBannerDialog
{
    [SerializeField]
    private Image _badgeImage;

    [SerializeField]
    private Image _linesCircleImage;

    private Badge _badge;
    private Badge _nextBadge;

    protected override void Awake()
    {
        base.Awake();

        List<Badge> badges = MonoSingleton<AchievementsManager>.Instance.GetAchievements<Badge>();
        for (int i = badges.Count - 1; i >= 0; i--)
        {
            badges[i].OnAchieved += achievement_OnAchieved;
        }
    }
        
    protected override void OnDestroy()
    {
        base.OnDestroy();

        _badgeImage = null;
        _linesCircleImage = null;

        _badge = null;
        _nextBadge = null;

        // Only touches the manager while its singleton is still available.
        if (MonoSingleton<AchievementsManager>.isSingletonAvailable)
        {
            List<Badge> badges = MonoSingleton<AchievementsManager>.Instance.GetAchievements<Badge>();
            for (int i = badges.Count - 1; i >= 0; i--)
            {
                badges[i].OnAchieved -= achievement_OnAchieved;
            }
        }
    }

    private void Setup(Badge badge)
    {
        // A null badge leaves the previous image and text in place.
        if (badge)
        {
            _badge = badge;

            _badgeImage.sprite = badge.FullSprite;

            SetText(string.Format("you got the <b>{0}</b> badge!", badge.Name));
        }
    }

    private void achievement_OnAchieved(Achievement achievement)
    {
        // A non-badge achievement becomes null here, and Setup ignores it.
        _nextBadge = achievement as Badge;
        OpenSelf();
    }

    public override void OnOpenFromQueue(AlertDialogQueueData queueData)
    {
        Badge badge = (queueData as BadgeAlertDialogQueueData).Badge;
        Setup(badge);
        
        base.OnOpenFromQueue(queueData);
    }

    protected override Sequence OpenDialog(UIEventRaiseData data, UIHierarchyDirection direction)
    {
        // The badge starts at twice its size and transparent. It fades in over 0.2s while
        // shrinking to normal over 0.25s, and the lines circle appears after both finish.
        _badgeImage.transform.localScale = Vector3.one * 2f;
        _linesCircleImage.gameObject.SetActive(false);

        CanvasGroup badgeCG = _badgeImage.GetOrAddComponent<CanvasGroup>();
        badgeCG.alpha = 0f;

        Sequence sequence = base.OpenDialog(data, direction);        

        sequence.Append(badgeCG.DOFade(1f, 0.2f).SetEase(Ease.Linear));
        sequence.Join(_badgeImage.transform.DOScale(1f, 0.25f).SetEase(Ease.InCirc));
        sequence.AppendCallback(() =>
        {
            _linesCircleImage.gameObject.SetActive(true);
        });

        return sequence;
    }
    
    protected override AlertDialogQueueData ConstructAlertDialogQueueItem()
    {
        return new BadgeAlertDialogQueueData(this, _nextBadge);
    }
}
