/*
 * Shows one badge as an empty or full image with a tappable hint bubble, and plays the reveal
 * animation for a newly achieved badge. Setup stores the badge and UpdateState picks which image
 * is visible, and Refresh runs that choice again. A click toggles the hint through ShowHint and
 * HideHint, which raise events so a parent can react, for example by closing other hints.
 * ShowHint, HideHint and StartNewAnimation build their sequences under an id equal to this
 * object's instance ID, so killing by that id, as ShowHint, HideHint and OnDisable do, stops
 * whatever is still running on this entry.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class BadgeEntry : MonoBehaviour
{
    public event Action<BadgeEntry> OnShowHint;
    public event Action<BadgeEntry> OnHideHint;

    public Badge Badge { get; private set; }
    public bool IsHintShown { get; private set; }



    [SerializeField]
    private Image _emptyBadge;
    [SerializeField]
    private Image _fullBadge;
    [SerializeField]
    private Image _hint;
    [SerializeField]
    private Text _hintText;
    [SerializeField]
    private Image _fillFeedback;

    /// <summary>
    /// Holds the most recent sequence; button_OnClick ignores clicks while it is still playing.
    /// </summary>
    private Sequence _sequence;

    private Vector2 _hintSizeDelta;


    private void Awake()
    {
        GetComponentInChildren<Button>().onClick.AddListener(button_OnClick);

        // Stored once, before any tween has resized the hint, so the open and close animations
        // always scale from the full size and never compound each other's changes.
        _hintSizeDelta = _hint.rectTransform.sizeDelta;
    }

    private void OnDestroy()
    {
        OnShowHint = null;
        OnHideHint = null;

        _emptyBadge = null;
        _fullBadge = null;
        _hint = null;
        _hintText = null;
        Badge = null;

        _sequence = null;
    }

    private void OnDisable()
    {
        // Stops any running tween, then closes an open hint at once; HideHint returns early if no
        // hint is shown.
        DOTween.Kill(GetInstanceID());

        HideHint(true);
    }

    public void Setup(Badge badge)
    {
        Badge = badge;

        UpdateState();
    }

    public void Refresh()
    {
        UpdateState();
    }

    private void UpdateState()
    {
        // A null or destroyed badge leaves the images untouched.
        if(!Badge) { return; }

        _emptyBadge.sprite = Badge.EmptySprite;
        _fullBadge.sprite = Badge.FullSprite;
        _hintText.text = Badge.Hint.ToUpper();

        _hint.gameObject.SetActive(false);
        _fullBadge.gameObject.SetActive(false);
        _emptyBadge.gameObject.SetActive(true);

        // Resulting states: not achieved shows only the empty image; achieved and old shows only
        // the full image; achieved and new keeps the empty image and hides the full one, which
        // StartNewAnimation later reveals.
        if(Badge.IsAchieved)
        {
            _fullBadge.gameObject.SetActive(true);

            if(Badge.IsNew)
            {
                _fullBadge.gameObject.SetActive(false);
            }

            _emptyBadge.gameObject.SetActive(!_fullBadge.gameObject.activeSelf);
        }
    }

    private void button_OnClick()
    {
        // Clicks during any running sequence are dropped, so a hint cannot be toggled halfway
        // through its own animation.
        if(_sequence != null && _sequence.IsPlaying())
        {
            return;
        }

        if(IsHintShown)
        {
            HideHint(false);
        }
        else
        {
            ShowHint();
        }
    }

    public void ShowHint()
    {
        if(IsHintShown) { return; }

        IsHintShown = true;

        // The event is raised before the tween starts, letting listeners hide other hints in the
        // same frame.
        if(OnShowHint != null) { OnShowHint(this); }

        DOTween.Kill(GetInstanceID());

        _hint.gameObject.SetActive(true);
        CanvasGroup cg = _hint.GetOrAddComponent<CanvasGroup>();
        cg.alpha = 0.0f;
        Vector2 sizeDelta = _hintSizeDelta;
        // The bubble starts at half width and grows back, e.g. a stored width of 200 starts at 100
        // and reaches 200 in 0.25 s while fading in over 0.15 s.
        sizeDelta.x *= 0.5f;

        _hint.rectTransform.sizeDelta = sizeDelta;

        _sequence = DOTween.Sequence().SetId(GetInstanceID());
        _sequence.Append(_hint.rectTransform.DOSizeDelta(_hintSizeDelta, 0.25f).SetEase(Ease.OutQuad));
        _sequence.Join(cg.DOFade(1.0f, 0.15f).SetEase(Ease.Linear));
        _sequence.AppendCallback(() => { });
    }

    public void HideHint(bool instant = false)
    {
        if(!IsHintShown) { return; }

        IsHintShown = false;

        if(OnHideHint != null) { OnHideHint(this); }

        DOTween.Kill(GetInstanceID());

        // The instant path skips the tween entirely; OnDisable and StartNewAnimation use it.
        if(instant)
        {
            _hint.gameObject.SetActive(false);
        }
        else
        {
            CanvasGroup cg = _hint.GetOrAddComponent<CanvasGroup>();
            Vector2 sizeDelta = _hintSizeDelta;
            // The bubble shrinks to three quarters of its width while fading out, and is
            // deactivated only in the final callback after both tweens end.
            sizeDelta.x *= 0.75f;

            _sequence = DOTween.Sequence().SetId(GetInstanceID());
            _sequence.Append(_hint.rectTransform.DOSizeDelta(sizeDelta, 0.25f).SetEase(Ease.InQuad));
            _sequence.Join(cg.DOFade(0.0f, 0.15f).SetEase(Ease.Linear));
            _sequence.AppendCallback(() => { _hint.gameObject.SetActive(false); });
        }
    }

    /// <summary>
    /// Raycasts on the whole entry are blocked while this runs. The full badge fades in over 0.2 s
    /// while scaling from 2 to 1 over 0.25 s; then the fill feedback scales from 1 to 2 while
    /// fading out. Only after both steps does the callback re-enable raycasts and report to
    /// onFinished.
    /// </summary>
    public void StartNewAnimation(Action<BadgeEntry> onFinished)
    {
        HideHint(true);

        CanvasGroup thisCG = this.GetOrAddComponent<CanvasGroup>();
        thisCG.blocksRaycasts = false;

        CanvasGroup fullBadgeCG = _fullBadge.GetOrAddComponent<CanvasGroup>();
        CanvasGroup fillFeedbackCG = _fillFeedback.GetOrAddComponent<CanvasGroup>();

        _fullBadge.gameObject.SetActive(true);
        _fillFeedback.transform.localScale = Vector2.one;
        _fullBadge.transform.localScale = Vector3.one * 2.0f;

        fullBadgeCG.alpha = 0.0f;
        fillFeedbackCG.alpha = 1.0f;

        _sequence = DOTween.Sequence().SetId(GetInstanceID());
        _sequence.Append(fullBadgeCG.DOFade(1.0f, 0.2f).SetEase(Ease.Linear));
        _sequence.Join(_fullBadge.transform.DOScale(1.0f, 0.25f).SetEase(Ease.InCirc));
        _sequence.Append(_fillFeedback.transform.DOScale(2.0f, 0.25f).SetEase(Ease.OutSine));
        _sequence.Join(fillFeedbackCG.DOFade(0.0f, 0.25f).SetEase(Ease.Linear));
        _sequence.AppendCallback(() =>
        {
            thisCG.blocksRaycasts = true;
            if(onFinished != null) { onFinished(this); }
        });
    }
}
