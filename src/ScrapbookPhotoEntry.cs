/*
 * Shows one scrapbook slot. Until its photo is earned, the slot shows an empty card with the
 * photo's hint; once earned, it shows a full card with the thumbnail. Setup binds the photo, and
 * Refresh redraws from the photo's state. A newly earned photo stays on the empty card until
 * StartNewAnimation cross-fades to the full card and reports back through its callback. Clicking
 * the child button raises OnShowPhoto.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ScrapbookPhotoEntry : MonoBehaviour
{
    public event Action<ScrapbookPhotoEntry> OnShowPhoto;

    [SerializeField]
    RawImage _photoImage;
    [SerializeField]
    GameObject _emptyPhoto;
    [SerializeField]
    GameObject _fullPhoto;
    [SerializeField]
    Text _emptyPhotoText;
    [SerializeField]
    Text _fullPhotoText;

    Sequence _sequence;
    ScrapbookPhoto _scrapbookPhoto;

    public ScrapbookPhoto ScrapbookPhoto { get { return _scrapbookPhoto; } }

    void Awake()
    {
        // setup event listener for the button
        var button = GetComponentInChildren<Button>();
        // Clicks are only forwarded; the dialog decides whether anything opens.
        button.onClick.AddListener(button_OnClick);
    }

    void OnDestroy()
    {
        OnShowPhoto = null;
        _photoImage = null;
        _emptyPhoto = null;
        _fullPhoto = null;
        _emptyPhotoText = null;
        _fullPhotoText = null;
        _sequence = null;
        _scrapbookPhoto = null;
    }

    void OnDisable()
    {
        // Kills the reveal sequence, which carries this id, so its completion callback never runs.
        DOTween.Kill(GetInstanceID());
    }

    public void Setup(ScrapbookPhoto scrapbookPhoto)
    {
        _scrapbookPhoto = scrapbookPhoto;
        UpdateState();
    }

    void button_OnClick()
    {
        if (OnShowPhoto != null)
        {
            OnShowPhoto(this);
        }
    }

    public void Refresh()
    {
        UpdateState();
    }

    void UpdateState()
    {
        // nothing to show if there is no photo set up for this entry
        if (!_scrapbookPhoto)
        {
            return;
        }

        _emptyPhotoText.text = _scrapbookPhoto.Hint;
        _fullPhotoText.text = _scrapbookPhoto.Hint;

        _photoImage.texture = _scrapbookPhoto.Thumbnail;

        // Every redraw starts from the empty card at full opacity, since a reveal leaves that card
        // faded to zero.
        _fullPhoto.SetActive(false);
        _emptyPhoto.SetActive(true);
        _emptyPhoto.GetOrAddComponent<CanvasGroup>().alpha = 1f;

        if (_scrapbookPhoto.IsAchieved)
        {
            // Earned but new photos stay on the empty card so the reveal can show them; only
            // earned, seen photos show the full card here.
            if (_scrapbookPhoto.IsNew)
            {
                _fullPhoto.SetActive(false);
            }
            else
            {
                _fullPhoto.SetActive(true);
                _emptyPhoto.SetActive(false);
            }
        }
    }

    public void StartNewAnimation(Action<ScrapbookPhotoEntry> onFinished)
    {
        var thisCG = this.GetOrAddComponent<CanvasGroup>();
        // Blocks clicks on the entry while it animates; the final callback restores them.
        thisCG.blocksRaycasts = false;

        var fullCG = _fullPhoto.GetOrAddComponent<CanvasGroup>();
        var emptyCG = _emptyPhoto.GetOrAddComponent<CanvasGroup>();

        _emptyPhoto.SetActive(true);
        _fullPhoto.SetActive(true);

        // starting setup
        _fullPhoto.transform.localScale = Vector2.one * 2f;
        // The full card starts transparent at double scale and settles to normal size.
        fullCG.alpha = 0f;
        emptyCG.alpha = 1f;

        // tween
        _sequence = DOTween.Sequence();
        _sequence.SetId(GetInstanceID());
        // All three tweens start together (0.2 s fade in, 0.25 s shrink and fade out), so the
        // callback fires after 0.25 s.
        _sequence.Append(fullCG.DOFade(1f, 0.2f).SetEase(Ease.Linear));
        _sequence.Join(fullCG.transform.DOScale(1f, 0.25f).SetEase(Ease.InCirc));
        _sequence.Join(emptyCG.DOFade(0f, 0.25f).SetEase(Ease.Linear));
        _sequence.AppendCallback(
            delegate
            {
                _emptyPhoto.gameObject.SetActive(false);
                thisCG.blocksRaycasts = true;
                
                if (onFinished != null)
                {
                    onFinished(this);
                }
            }
        );
    }
}
