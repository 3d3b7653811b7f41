/*
 * Runs a three-step hint sequence around the grab button. A tap on the scene shows the tap-or-hold
 * hint, opening the lock area shows the swipe-up hint, and locking shows the release hint. Each
 * hint's "shown" flag is stored in PlayerPrefs under "ufo_tutorial:" plus the dialog's name, and
 * the tutorial counts as finished once the release hint's flag exists. Button events move the
 * sequence forward, and OpenInfoDialog closes the other hints so at most one stays open. Repeated
 * scene taps with no button use or island input clear all flags and re-subscribe the button
 * handlers.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class UFOLockButtonTutorial : MonoBehaviour
{
    [SerializeField]
    UFOLockButton               _lockButton;
    [SerializeField]
    ButtonAlertDialog           _buttonInfoDialog;
    [SerializeField]
    ButtonAlertDialog           _lockInfoDialog;
    [SerializeField]
    ButtonAlertDialog           _unlockInfoDialog;
    [SerializeField, Space]
    UIEvent                     _reticleTap;
    [SerializeField, Space]
    GameEvent                   _onIslandRotateStart;
    [SerializeField]
    GameEvent                   _onIslandRotateStop;
    [SerializeField]
    GameEvent                   _onIslandZoomStart;
    [SerializeField]
    GameEvent                   _onIslandZoomStop;
    /// <summary>
    /// Set by a lock, so the release hint is only recorded on an unlock that follows a lock.
    /// </summary>
    bool                        _buttonLocked;
    int                         _missTaps;
    /// <summary>
    /// A reset happens when the count reaches this value, so five counted taps in a row with no
    /// hint open start the tutorial over.
    /// </summary>
    int                         _missTapsForTutorialReset = 5;

    public event Action         OnTutorialCompleted;
    public event Action         OnTutorialReactivated;

    void Awake()
    {
        _reticleTap.AddAction(OnReticleTap, this);
        _onIslandRotateStart.AddAction(this, OnIslandInput);
        _onIslandRotateStop.AddAction(this, OnIslandInput);
        _onIslandZoomStart.AddAction(this, OnIslandInput);
        _onIslandZoomStop.AddAction(this, OnIslandInput);

        // These names form the PlayerPrefs keys, so they must be set before any load or save, and
        // changing one orphans that hint's stored progress.
        _buttonInfoDialog.name = "button_info";
        _lockInfoDialog.name = "lock_info";
        _unlockInfoDialog.name = "unlock_info";
        _buttonInfoDialog.SetText("<b>tap</b> to poke\n" +
                                  "<b>tap 'n hold</b> to grab",
                                  AlertDialog.BoldColor.Light, AlertDialog.ItalicColor.Light, false);
        _lockInfoDialog.SetText("<b>swipe up</b>\n" +
                                "to lock the grab",
                                AlertDialog.BoldColor.Light, AlertDialog.ItalicColor.Light, false);
        _unlockInfoDialog.SetText("<b>tap</b> to release the grab",
                                  AlertDialog.BoldColor.Light, AlertDialog.ItalicColor.Light, false);
        _buttonInfoDialog.SetArrows(2);
        _lockInfoDialog.SetArrows(0);
        _unlockInfoDialog.SetArrows(0);

        // Subscribed last, after the names used by the handlers' save calls are set.
        AddLockButtonEventListeners();
    }

    void OnDestroy()
    {
        // Drops external subscribers so they are not invoked during teardown.
        OnTutorialCompleted = null;
        OnTutorialReactivated = null;

        _reticleTap.RemoveAction(OnReticleTap);
        _onIslandRotateStart.RemoveAction(this, OnIslandInput);
        _onIslandRotateStop.RemoveAction(this, OnIslandInput);
        _onIslandZoomStart.RemoveAction(this, OnIslandInput);
        _onIslandZoomStop.RemoveAction(this, OnIslandInput);

        RemoveLockButtonEventListeners();

        _lockButton = null;
        _buttonInfoDialog = null;
        _lockInfoDialog = null;
        _unlockInfoDialog = null;
        _reticleTap = null;
        _onIslandRotateStart = null;
        _onIslandRotateStop = null;
        _onIslandZoomStart = null;
        _onIslandZoomStop = null;
    }

    void Update()
    {
        // Clicks over any UI object, including the grab button and the hints, return here, and
        // touches over one are skipped below, so only taps on the scene count as misses.
        if (EventSystem.current.IsPointerOverGameObject())
            return;

        // Mouse buttons stand in for touches in the editor, and the early return counts at most
        // one tap per frame.
        if (Application.isEditor)
        {
            if (Input.GetMouseButtonDown(0) ||
                Input.GetMouseButtonDown(1) ||
                Input.GetMouseButtonDown(2))
            {
                OnReticleTap(default(UIEventRaiseData));
                return;
            }
        }

        // Several touches that begin in the same frame still count as a single tap.
        for (int i = 0; i < Input.touchCount; i++)
        {
            if (Input.GetTouch(i).phase == TouchPhase.Began &&
                !EventSystem.current.IsPointerOverGameObject(Input.GetTouch(i).fingerId))
            {
                OnReticleTap(default(UIEventRaiseData));
                return;
            }
        }
    }

    void AddLockButtonEventListeners()
    {
        _lockButton.OnTap += _lockButton_OnTap;
        _lockButton.OnHold += _lockButton_OnHold;
        _lockButton.OnLock += _lockButton_OnLock;
        _lockButton.OnUnlock += _lockButton_OnUnlock;
        _lockButton.OnInteractableChanged += _lockButton_OnInteractableChanged;
        _lockButton.OnLockAreaOpen += _lockButton_OnLockAreaOpen;
    }

    void RemoveLockButtonEventListeners()
    {
        _lockButton.OnTap -= _lockButton_OnTap;
        _lockButton.OnHold -= _lockButton_OnHold;
        _lockButton.OnLock -= _lockButton_OnLock;
        _lockButton.OnUnlock -= _lockButton_OnUnlock;
        _lockButton.OnInteractableChanged -= _lockButton_OnInteractableChanged;
        _lockButton.OnLockAreaOpen -= _lockButton_OnLockAreaOpen;
    }

    void OnReticleTap(UIEventRaiseData sender)
    {
        // While the tutorial is unfinished and the button is usable, a scene tap brings up the
        // tap-or-hold hint if its flag is not stored, closing the other two hints.
        if (!IsTutorialFinished() && _lockButton.IsInteractable)
        {
            if (!LoadDialogShown(_buttonInfoDialog) &&
                !OpenInfoDialog(_buttonInfoDialog))
            {
                _lockButton.OnTap -= _lockButton_OnTap;
            }

            // Keeps the hint on screen until a hold or an explicit close.
            _buttonInfoDialog.AutoClose = false;
        }

        // Every counted tap adds one, even the tap that opened a hint, and button use or island
        // rotate/zoom resets it.
        _missTaps++;

        if (_missTaps >= _missTapsForTutorialReset)
        {
            // With a hint open, the count stays at or above the threshold, so the first later tap
            // with all hints closed triggers the reset.
            if (_lockInfoDialog.IsOpen ||
                _unlockInfoDialog.IsOpen ||
                _buttonInfoDialog.IsOpen)
                return;

            ResetTutorial();
            ResetMissTaps();
        }
    }

    void OnIslandInput(UnityEngine.Object sender)
    {
        ResetMissTaps();
    }

    void ResetMissTaps()
    {
        _missTaps = 0;
    }

    void _lockButton_OnTap(UFOLockButton ufoLockButton)
    {
        ResetMissTaps();
    }

    void _lockButton_OnHold(UFOLockButton ufoLockButton)
    {
        ResetMissTaps();

        // Holding is what the first hint teaches, so a hold records it and hides it.
        SaveDialogShown(_buttonInfoDialog);
        _buttonInfoDialog.CloseSelf();
    }

    void _lockButton_OnLockAreaOpen(UFOLockButton ufoLockButton)
    {
        // False means the lock hint is closed and already recorded, so this handler stops
        // listening until ResetTutorial adds it back.
        if (!OpenInfoDialog(_lockInfoDialog))
        {
            _lockButton.OnLockAreaOpen -= _lockButton_OnLockAreaOpen;
        }
    }

    void _lockButton_OnLock(UFOLockButton ufoLockButton)
    {
        ResetMissTaps();

        _buttonLocked = true;

        // Locking completes the swipe-up step, and opening the release hint then closes the lock
        // hint.
        SaveDialogShown(_lockInfoDialog);

        if (!OpenInfoDialog(_unlockInfoDialog))
        {
            _lockButton.OnLock -= _lockButton_OnLock;
        }
    }

    void _lockButton_OnUnlock(UFOLockButton ufoLockButton)
    {
        ResetMissTaps();

        if (_buttonLocked)
        {
            SaveDialogShown(_unlockInfoDialog);
        }

        // Passing null closes all three hints and returns true, so this handler stays subscribed.
        if (!OpenInfoDialog(null))
        {
            _lockButton.OnUnlock -= _lockButton_OnUnlock;
        }
    }

    void _lockButton_OnInteractableChanged(UFOLockButton ufoLockButton, bool interactable)
    {
        // Lets the tap-or-hold hint close by itself while the button cannot be used.
        _buttonInfoDialog.AutoClose = !interactable;
    }

    /// <summary>
    /// Returns true when the dialog is opened, already open, or null, and returns false only when
    /// it is closed and its flag is stored.
    /// </summary>
    bool OpenInfoDialog(ButtonAlertDialog dialog)
    {
        if (_buttonInfoDialog != dialog) _buttonInfoDialog.CloseSelf();
        if (_lockInfoDialog != dialog) _lockInfoDialog.CloseSelf();
        if (_unlockInfoDialog != dialog) _unlockInfoDialog.CloseSelf();

        if (dialog && !dialog.IsOpen)
        {
            if (!LoadDialogShown(dialog))
            {
                dialog.OpenSelf();
                return true;
            }
            else return false;
        }
        else return true;
    }

    bool LoadDialogShown(ButtonAlertDialog dialog)
    {
        return PlayerPrefs.GetInt("ufo_tutorial:" + dialog.name, 0) > 0;
    }

    void SaveDialogShown(ButtonAlertDialog dialog)
    {
        // Only the first save writes the key, so OnTutorialCompleted fires once, when the write
        // leaves the release flag present.
        if (!LoadDialogShown(dialog))
        {
            PlayerPrefs.SetInt("ufo_tutorial:" + dialog.name, 1);
            PlayerPrefs.Save();

            if (IsTutorialFinished())
            {
                if (OnTutorialCompleted != null)
                    OnTutorialCompleted();
            }
        }
    }

    void ResetTutorial()
    {
        // Removing before adding restores the handlers that unsubscribed themselves without
        // attaching the others twice.
        RemoveLockButtonEventListeners();
        AddLockButtonEventListeners();

        foreach (var infoDialog in new ButtonAlertDialog[] { _buttonInfoDialog, _lockInfoDialog, _unlockInfoDialog })
        {
            // After deletion, LoadDialogShown returns false for every hint, so each hint can open
            // again.
            PlayerPrefs.DeleteKey("ufo_tutorial:" + infoDialog.name);
        }

        PlayerPrefs.Save();

        if (OnTutorialReactivated != null)
            OnTutorialReactivated();
    }

    public bool IsTutorialFinished()
    {
        // Only the release hint's flag decides completion, whatever the other two flags hold.
        return LoadDialogShown(_unlockInfoDialog);
    }
}
