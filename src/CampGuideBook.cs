/*
 * Runs the animated guide book: cover and page dialogs report opens and closes, and this component
 * turns those reports into book slide-in and slide-out, cover open and close, page flip and logo
 * fade tweens. Pages can also be requested through their own open events; the request is ignored
 * while the current page is locked or a tween is running, and a request made while the book is
 * closed first opens the cover and keeps the page's dialog event to raise later. Every book-level
 * sequence is tagged with this object's instance ID, so ShowBook and HideBook kill pending ones
 * before starting. Interaction is blocked through the book's CanvasGroup while animations play.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CampGuideBook : MonoBehaviour
{
    [SerializeField]
    private Transform _book = default;
    [SerializeField]
    private Image _logo = default;
    [SerializeField]
    private CampGuideBookAnimator _animator = default;
    [SerializeField]
    private Transform _bookRotatedRef = default;

    [SerializeField, Space]
    private UIEvent _autoOpenEvent = default;
    /// <summary>
    /// Raised after an automatic open unless a page request has set the override.
    /// </summary>
    [SerializeField]
    private UIEvent _onAutoOpen = default;
    [SerializeField]
    private UIEvent _onHidden = default;

    [SerializeField, Space]
    private CampGuideBookPage _coverDialog = default;
    [SerializeField]
    private CampGuideBookPage[] _pagesDialogs = default;

    /// <summary>
    /// The cover or page that was last opened; used for duplicate-request checks and flip
    /// direction.
    /// </summary>
    private CampGuideBookPage _currentPage = null;

    /// <summary>
    /// Local position captured in Awake, the book's resting pose.
    /// </summary>
    private Vector3 _campGuidePosition = default;

    private bool _autoOpenEnabled = false;
    private bool _rotateBook = false;
    private bool _bookOpened = false;

    /// <summary>
    /// A page dialog event to raise in place of _onAutoOpen after the book slides in.
    /// </summary>
    private UIEvent _overrideOnAutoOpen = null;
    
    private void Awake() 
    {
        _coverDialog.OnOpen += _coverDialog_OnOpen;
        _coverDialog.OnClose += _coverDialog_OnClose;
        for (int i = _pagesDialogs.Length - 1; i >= 0; i--)
        {
            _pagesDialogs[i].OnOpen += _pagesDialog_OnOpen;
            _pagesDialogs[i].OnClose += _pagesDialog_OnClose;
            if (_pagesDialogs[i].OpenEvent)
            {
                _pagesDialogs[i].OpenEvent.AddAction(_pagesDialogs_OnOpenEvent, this);
            }   
        }
        if (_autoOpenEvent)
        {
            _autoOpenEvent.AddAction(OnAutoOpenEvent, this);
        }        
        _campGuidePosition = _book.localPosition;
        // Rotation stays on only until the auto-open event turns it off.
        if (_bookRotatedRef) { _rotateBook = true; }
    }

    private void OnDestroy()
    {
        _coverDialog.OnOpen -= _coverDialog_OnOpen;
        _coverDialog.OnClose -= _coverDialog_OnClose;
        for (int i = _pagesDialogs.Length - 1; i >= 0; i--)
        {
            _pagesDialogs[i].OnOpen -= _pagesDialog_OnOpen;
            _pagesDialogs[i].OnClose -= _pagesDialog_OnClose;
            if (_pagesDialogs[i].OpenEvent)
            {
                _pagesDialogs[i].OpenEvent.RemoveAction(_pagesDialogs_OnOpenEvent);
            }   
        }
        if (_autoOpenEvent)
        {
            _autoOpenEvent.RemoveAction(OnAutoOpenEvent); 
        }
        _book = null;
        _logo = null;
        _animator = null;
        _autoOpenEvent = null;
        _onAutoOpen = null;
        _onHidden = null;
        _coverDialog = null;
        _pagesDialogs = null;
    }

    private void OnAutoOpenEvent(UIEventRaiseData data)
    {
        // Once set, closing the last page hides the whole book instead of returning to the logo,
        // and rotation stays off from now on.
        _autoOpenEnabled = true;
        _rotateBook = false;
    }
    
    private void _coverDialog_OnOpen(CampGuideBookPage bookPage, UIEventRaiseData data, UIHierarchyDirection direction)
    {
        _currentPage = bookPage;

        switch (direction)
        {
            case UIHierarchyDirection.Down:
            
            bookPage.gameObject.SetActive(true);
            ShowBook();
            break;
            
            case UIHierarchyDirection.Up:
            break;

            case UIHierarchyDirection.Side:
            
            ShowLogo();
            break;
        }
    }

    private void _coverDialog_OnClose(CampGuideBookPage bookPage,  UIEventRaiseData data, UIHierarchyDirection direction)
    {
        switch (direction)
        {
            case UIHierarchyDirection.Down:
                HideLogo();
            break;

            case UIHierarchyDirection.Up:
            HideBook();
            break;

            case UIHierarchyDirection.Side:
            break;
        }
    }

    /// <summary>
    /// Matches the raised event against each page's OpenEvent and acts on the first match only.
    /// </summary>
    private void _pagesDialogs_OnOpenEvent(UIEventRaiseData obj)
    {
        for (int i = 0; i < _pagesDialogs.Length; i++)
        {
            if (_pagesDialogs[i].OpenEvent && _pagesDialogs[i].OpenEvent == obj.uiEvent)
            {
                if (_pagesDialogs[i] == _currentPage) { return; }

                if (_currentPage && _currentPage.IsPageLocked()) { return; }

                // Checks for playing tweens with this component's ID or the animator's ID, so a
                // request during any book animation is dropped rather than queued.
                bool isAnimating = DOTween.IsTweening(GetInstanceID(), true) || DOTween.IsTweening(_animator.GetInstanceID(), true);
                if (isAnimating) { return; }
                
                _overrideOnAutoOpen = null;
                if (_bookOpened)
                {
                    _pagesDialogs[i].GetComponent<UIDialog>().Dialog.Raise(this);
                }
                else
                {
                    // The book is closed, so the cover opens first; ShowBook raises the stored
                    // page event, but only while auto-open is enabled.
                    _overrideOnAutoOpen = _pagesDialogs[i].GetComponent<UIDialog>().Dialog;
                    _coverDialog.GetComponent<UIDialog>().Dialog.Raise(this);
                }
                return;
            }
        }
    }
    
    private void _pagesDialog_OnOpen(CampGuideBookPage bookPage, UIEventRaiseData data, UIHierarchyDirection direction)
    {
        CampGuideBookPage prevPage = _currentPage;
        _currentPage = bookPage;

        switch (direction)
        {
            case UIHierarchyDirection.Down:

            // Start animation
            _coverDialog.gameObject.SetActive(false);
            // Raycasts stay blocked until the animator calls back.
            SetBookInteractable(false);

            if (_rotateBook)
            {
                var seq = DOTween.Sequence();
                seq.SetId(GetInstanceID());
                // Brings the book back from the rotated pose to its rest position and zero
                // rotation over 0.25s.
                seq.Append(_book.DOLocalMove(_campGuidePosition, 0.25f).SetEase(Ease.OutQuad));
                seq.Join(_book.DOLocalRotate(Vector3.zero, 0.25f).SetEase(Ease.OutQuad));
            }
            
            // The animator receives two callbacks: one restores interaction, the other activates
            // the new page.
            _animator.OpenCover(() => { SetBookInteractable(true); }, () => {
                bookPage.gameObject.SetActive(true);
            });
            break;

            case UIHierarchyDirection.Up:
            break;

            case UIHierarchyDirection.Side:

            // Direction comes from order in the hierarchy: moving from sibling index 2 to 3 gives
            // true, from 3 to 2 gives false.
            bool goingRight = bookPage.transform.GetSiblingIndex() > prevPage.transform.GetSiblingIndex();
            
            SetBookInteractable(false);
            _animator.FlipPage(goingRight, () => { SetBookInteractable(true); }, () => {
                prevPage.gameObject.SetActive(false);
                bookPage.gameObject.SetActive(true); 
            });
            break;
        }
    }

    private void _pagesDialog_OnClose(CampGuideBookPage bookPage, UIEventRaiseData data, UIHierarchyDirection direction)
    {
        switch (direction)
        {
            case UIHierarchyDirection.Up:

            // Waits 0.5s, then tilts the book back to the rotated reference pose.
            if (_rotateBook)
            {
                var seq = DOTween.Sequence();
                seq.SetId(GetInstanceID());
                seq.AppendInterval(0.5f);
                seq.Append(_book.DOLocalMove(_bookRotatedRef.localPosition, 0.25f).SetEase(Ease.OutQuad));
                seq.Join(_book.DOLocalRotate(_bookRotatedRef.localEulerAngles, 0.25f).SetEase(Ease.OutQuad));
            }
            
            // Start animation
            SetBookInteractable(false);
            _animator.CloseCover(() => {
                _coverDialog.gameObject.SetActive(true);
            }, () => {
                bookPage.gameObject.SetActive(false);
            });

            // Fires 0.65s later; it carries the same ID, so a ShowBook or HideBook called before
            // then cancels it.
            var afterCloseSeq = DOTween.Sequence();
            afterCloseSeq.SetId(GetInstanceID());
            afterCloseSeq.AppendInterval(0.65f);
            afterCloseSeq.AppendCallback(() => {
                if (_autoOpenEnabled)
                {
                    HideBook();
                }
                else
                {
                    SetBookInteractable(true);
                    ShowLogo();
                }
            });
            break;
        }
    }

    /// <summary>
    /// Slides the book up from one book-height below its target, then fades in the logo. Example:
    /// target y 100 and height 400 give a start at y -300.
    /// </summary>
    private Sequence ShowBook(Action onComplete = null)
    {
        _bookOpened = true;
        // Cancels any pending tagged sequence, such as the delayed close callback.
        DOTween.Kill(GetInstanceID());

        SetBookInteractable(false);
        _book.gameObject.SetActive(true);
        float bookHeight = GetBookHeight();

        CanvasGroup logoCg = _logo.GetOrAddComponent<CanvasGroup>();
        logoCg.alpha = 0f;

        var seq = DOTween.Sequence();
        seq.SetId(GetInstanceID());
        if (_rotateBook)
        {
            // In the rotated case the slide starts after a 0.5s wait and uses the rotated pose.
            seq.AppendInterval(0.5f);
            _book.localEulerAngles = _bookRotatedRef.localEulerAngles;
            _book.localPosition = _bookRotatedRef.localPosition - (new Vector3(0f, bookHeight, 0f));
            seq.Append(_book.DOLocalMoveY(_bookRotatedRef.localPosition.y, 0.25f).SetEase(Ease.OutQuad));
        }
        else
        {
            _book.localPosition = new Vector3(0f, _campGuidePosition.y - bookHeight, 0f);
            seq.Append(_book.DOLocalMoveY(_campGuidePosition.y, 0.25f).SetEase(Ease.OutQuad));
        }
        // Moves to the y the previous step already reached, which adds 0.25s before the logo fade.
        seq.Append(_book.DOLocalMoveY(_rotateBook ? _bookRotatedRef.localPosition.y : _campGuidePosition.y, 0.25f).SetEase(Ease.OutQuad));
        seq.Append(logoCg.DOFade(1f, 0.25f).SetEase(Ease.OutQuad));

        // This will only be caused at first time the Camp Guide Book is opened, automatically by code
        if (_autoOpenEnabled && (_onAutoOpen || _overrideOnAutoOpen))
        {
            // Runs in parallel with seq, so its callback fires 0.15s after start, while the book
            // is still sliding. Only the other branch invokes onComplete.
            var autoOpenSeq = DOTween.Sequence();
            autoOpenSeq.SetId(seq.id);
            autoOpenSeq.AppendInterval(0.15f);
            autoOpenSeq.AppendCallback(() => {
                SetBookInteractable(true);
                if (_overrideOnAutoOpen)
                {
                    _overrideOnAutoOpen.Raise(this);
                    // Cleared so a later automatic open falls back to _onAutoOpen.
                    _overrideOnAutoOpen = null;
                }
                else
                {
                    _onAutoOpen.Raise(this);
                }
            });
        }
        else
        {
            seq.AppendCallback(() => {
                SetBookInteractable(true);
                if (onComplete != null) { onComplete(); }
            });
        }

        return seq;
    }

    /// <summary>
    /// Snaps the book to its rest y, then over 0.25s slides it down by its height while the logo
    /// fades out. It then deactivates the book, restores raycasts and raises _onHidden.
    /// </summary>
    private Sequence HideBook(Action onComplete = null)
    {
        _bookOpened = false;
        DOTween.Kill(GetInstanceID());

        SetBookInteractable(false);

        float bookHeight = GetBookHeight();
        _book.SetLocalPositionY(_campGuidePosition.y);
        CanvasGroup logoCg = _logo.GetOrAddComponent<CanvasGroup>();

        var seq = DOTween.Sequence();
        seq.SetId(GetInstanceID());
        seq.Append(_book.DOLocalMoveY(_campGuidePosition.y - bookHeight, 0.25f).SetEase(Ease.InQuad));
        seq.Join(logoCg.DOFade(0f, 0.25f).SetEase(Ease.InQuad));
        seq.AppendCallback(() => {
            SetBookInteractable(true);
            _book.gameObject.SetActive(false);

            // This callback could be located at the Down Animation events
            if (_onHidden)
            {
                _onHidden.Raise(this);
            }

            if (onComplete != null) { onComplete(); } 
        });

        return seq;
    }
    /// <summary>
    /// The logo fades are not tagged with the instance ID, so DOTween.Kill in ShowBook and HideBook
    /// leaves them running.
    /// </summary>
    private void HideLogo()
    {
        CanvasGroup logoCg = _logo.GetOrAddComponent<CanvasGroup>();
        logoCg.DOFade(0f, 0.2f).SetEase(Ease.Linear);
    }
    private void ShowLogo()
    {
        CanvasGroup logoCg = _logo.GetOrAddComponent<CanvasGroup>();
        logoCg.DOFade(1f, 0.2f).SetEase(Ease.Linear);
    }

    /// <summary>
    /// The rect height in local units, used as the slide distance.
    /// </summary>
    private float GetBookHeight() { return (_book as RectTransform).rect.height; }

    private void SetBookInteractable(bool interactable)
    {
        // Toggling blocksRaycasts stops or restores pointer input for the book and everything
        // under it.
        _book.GetOrAddComponent<CanvasGroup>().blocksRaycasts = interactable;
    }
}
