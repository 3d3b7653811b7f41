/*
 * Shows a surface-finding hint during AR placement, driven entirely by UIEvent callbacks. Awake
 * subscribes six handlers and sets the hint text, and OnDestroy unsubscribes them. Placement start
 * and position lost open the dialog; placement stop and position found close it. Separately, a
 * book opening fades the whole dialog out through a CanvasGroup, and a book closing or any scene
 * load fades it back in. One shared tweener means only one fade runs at a time.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class ARPlacementAlertDialog : AlertBannerDialog
{
    [SerializeField, Space]
    private UIEvent _arPlacementStart;
    [SerializeField]
    private UIEvent _arPlacementStop;

    [SerializeField, Space]
    private UIEvent _arValidPositionFound;
    [SerializeField]
    private UIEvent _arValidPositionLost;

    [SerializeField, Space]
    private UIEvent _bookOpen;
    [SerializeField]
    private UIEvent _bookClose;

    private Tweener _activeTweener;

    protected override void Awake()
    {
        base.Awake();
        
        SceneManager.sceneLoaded += SceneManager_sceneLoaded;

        _arPlacementStart.AddAction(OnARPlacementStart, this);
        _arPlacementStop.AddAction(OnARPlacementStop, this);
        _arValidPositionFound.AddAction(OnARValidPositionFound, this);
        _arValidPositionLost.AddAction(OnARValidPositionLost, this);
        _bookOpen.AddAction(OnBookOpen, this);
        _bookClose.AddAction(OnBookClose, this);

        SetText("find a flat, textured and well lit surface");
    }
        
    protected override void OnDestroy()
    {
        base.OnDestroy();

        SceneManager.sceneLoaded -= SceneManager_sceneLoaded;

        // Removal has to come before the fields are nulled below, since it goes through those
        // references.
        _arPlacementStart.RemoveAction(OnARPlacementStart);
        _arPlacementStop.RemoveAction(OnARPlacementStop);
        _arValidPositionFound.RemoveAction(OnARValidPositionFound);
        _arValidPositionLost.RemoveAction(OnARValidPositionLost);
        _bookOpen.RemoveAction(OnBookOpen);
        _bookClose.RemoveAction(OnBookClose);

        _arPlacementStart = null;
        _arPlacementStop = null;
        _arValidPositionFound = null;
        _arValidPositionLost = null;
                
        _bookOpen = null;
        _bookClose = null;

        KillActiveTweener();
    }

    private void SceneManager_sceneLoaded(Scene arg0, LoadSceneMode arg1)
    {
        // A new scene restores visibility as if the book had closed, so the dialog is not left
        // faded out and click-through after a load.
        OnBookClose(default(UIEventRaiseData));
    }

    private void OnARPlacementStart(UIEventRaiseData obj)
    {
        OpenSelf();
    }

    private void OnARPlacementStop(UIEventRaiseData obj)
    {
        CloseSelf();
    }

    private void OnARValidPositionLost(UIEventRaiseData obj)
    {
        OpenSelf();
    }

    private void OnARValidPositionFound(UIEventRaiseData obj)
    {
        CloseSelf();
    }

    private void OnBookOpen(UIEventRaiseData obj)
    {
        KillActiveTweener();

        CanvasGroup cg = this.GetOrAddComponent<CanvasGroup>();
        // Raycasts are turned off at the start of the fade, so the fading dialog stops catching
        // input at once.
        cg.blocksRaycasts = false;
        _activeTweener = cg.DOFade(0f, 0.25f);
    }

    private void OnBookClose(UIEventRaiseData obj)
    {
        KillActiveTweener();

        CanvasGroup cg = this.GetOrAddComponent<CanvasGroup>();
        // Raycasts come back only when the fade-in finishes, so a fade-out that kills this tween
        // first leaves them off.
        _activeTweener = cg.DOFade(1f, 0.25f).OnComplete(() => 
        {
            cg.blocksRaycasts = true;
        });
    }

    private void KillActiveTweener()
    {
        if (_activeTweener != null)
        {
            _activeTweener.Kill();
            _activeTweener = null;
        }
    }
}
