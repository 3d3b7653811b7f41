/*
 * Plays the book animation by switching GameObjects on and off, one frame at a time, inside
 * DOTween sequences. Each public method first kills any sequence tagged with this component's
 * instance id, so a new call cancels the running animation and that animation's pending callbacks
 * never run. OpenCover plays the cover frames forward and then chains a rightward FlipPage.
 * CloseCover runs a leftward FlipPage first and plays the cover frames backward when it completes.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class CampGuideBookAnimator : MonoBehaviour
{
    [SerializeField] private GameObject _bookClosed;
    [SerializeField] private GameObject _bookBase;
    [SerializeField] private GameObject _bookSpread;

    [Space]
    [SerializeField] private GameObject[] _coverFlipFrames;
    [SerializeField] private GameObject[] _pageFlipFrames;

    [SerializeField, Space] private int _fps;
    [SerializeField] private int _pageFlipExtraFrames;

    /// <summary>
    /// Keeps the book hidden until an animation method turns it on.
    /// </summary>
    private void Start()
    {
        gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        _bookClosed = null;
        _bookBase = null;
        _bookSpread = null;

        _coverFlipFrames = null;
        _pageFlipFrames = null;
    }

    public void OpenCover(Action onComplete = null, Action onNewPageVisible = null)
    {
        gameObject.SetActive(true);
        // The frame state is reset by hand below because the killed sequence's callbacks will not
        // restore it.
        DOTween.Kill(GetInstanceID());
        _bookClosed.SetActive(true);
        _bookBase.SetActive(true);
        _bookSpread.SetActive(false);
        HideFlipFrames();
        var frameTime = GetFrameTime();
        var openSequence = DOTween.Sequence();
        openSequence.SetId(GetInstanceID());
        // The first frame is shown at once and its interval appended, so the loop starts from
        // index 1.
        ShowCoverFlipFrame(0);
        openSequence.AppendInterval(frameTime);
        for (var i = 1; i < _coverFlipFrames.Length; i++)
        {
            var index = i;
            openSequence.AppendCallback(() => ShowCoverFlipFrame(index));
            openSequence.AppendInterval(frameTime);
        }

        openSequence.AppendCallback(() =>
        {
            _bookSpread.SetActive(true);
            _bookBase.SetActive(false);
            _bookClosed.SetActive(false);
            // The spread is hidden again once the new page shows, which leaves only the flip
            // frames on screen.
            FlipPage(true, () => { gameObject.SetActive(false); onComplete?.Invoke(); }, () => { _bookSpread.SetActive(false); onNewPageVisible?.Invoke(); });
        });
    }

    public void CloseCover(Action onComplete = null, Action onNewPageVisible = null)
    {
        FlipPage(false, () =>
        {
            // FlipPage's completion callback has just deactivated the object, so it is switched
            // back on before the cover plays.
            gameObject.SetActive(true);
            DOTween.Kill(GetInstanceID());
            _bookBase.SetActive(true);
            _bookClosed.SetActive(false);
            _bookSpread.SetActive(false);
            HideFlipFrames();
            var frameTime = GetFrameTime();
            var closeSequence = DOTween.Sequence();
            closeSequence.SetId(GetInstanceID());
            ShowCoverFlipFrame(_coverFlipFrames.Length - 1);
            closeSequence.AppendInterval(frameTime);

            // Walks the cover frames backward: with 4 frames it shows 3, then 2, 1 and 0, each
            // held for one frame time.
            for (var i = _coverFlipFrames.Length - 2; i >= 0; i--)
            {
                var index = i;
                closeSequence.AppendCallback(() => ShowCoverFlipFrame(index));
                closeSequence.AppendInterval(frameTime);
            }

            closeSequence.AppendCallback(() => { gameObject.SetActive(false); onComplete?.Invoke(); });
        }, () => { _bookSpread.SetActive(true); onNewPageVisible?.Invoke(); });
    }

    public void FlipPage(bool directionRight, Action onComplete = null, Action onNewPageVisible = null)
    {
        gameObject.SetActive(true);
        HideFlipFrames();
        var pageFlipParent = _pageFlipFrames[0].transform.parent;
        // Sets the parent's x scale to -1 or 1, so the same frames turn the page either way.
        pageFlipParent.SetLocalScaleX(directionRight ? -1 : 1);
        DOTween.Kill(GetInstanceID());
        var frameTime = GetFrameTime();
        var flipSequence = DOTween.Sequence();
        flipSequence.SetId(GetInstanceID());
        for (var i = 0; i < _pageFlipFrames.Length; i++)
        {
            var index = i;
            flipSequence.AppendCallback(() =>
            {
                ShowPageFlipFrame(index);
                // The new page counts as visible once the last forward frame shows.
                if (index == _pageFlipFrames.Length - 1) onNewPageVisible?.Invoke();
            });
            flipSequence.AppendInterval(frameTime);
        }
        // Swaps the x scale to the other side, then plays the frames back from two before the end:
        // with 5 frames the order is 0,1,2,3,4 then 2,1,0.
        flipSequence.AppendCallback(() => pageFlipParent.SetLocalScaleX(directionRight ? 1 : -1));
        for (var i = _pageFlipFrames.Length - 3; i >= 0; i--)
        {
            var index = i;
            flipSequence.AppendCallback(() => ShowPageFlipFrame(index));
            flipSequence.AppendInterval(frameTime);
        }
        flipSequence.AppendCallback(() => { gameObject.SetActive(false); onComplete?.Invoke(); });
    }

    private void HideFlipFrames()
    {
        ShowCoverFlipFrame(-1);
        ShowPageFlipFrame(-1);
    }

    private void ShowCoverFlipFrame(int index)
    {
        // An index of -1 shows nothing and hides every frame; any other index must lie inside the
        // array.
        if (index >= 0 && !_coverFlipFrames[index].activeSelf)
            _coverFlipFrames[index].SetActive(true);
        for (int i = _coverFlipFrames.Length - 1; i >= 0; i--)
        {
            if (i != index && _coverFlipFrames[i].activeSelf)
                _coverFlipFrames[i].SetActive(false);
        }
    }

    private void ShowPageFlipFrame(int index)
    {
        if (index >= 0 && !_pageFlipFrames[index].activeSelf)
            _pageFlipFrames[index].SetActive(true);
        for (int i = _pageFlipFrames.Length - 1; i >= 0; i--)
        {
            if (i != index && _pageFlipFrames[i].activeSelf)
                _pageFlipFrames[i].SetActive(false);
        }
    }

    private float GetFrameTime()
    {
        // At 24 fps each frame lasts about 0.0417 seconds.
        return 1f / _fps;
    }
}
