/*
 * Shows one-time hints over the photo and video buttons once the tutorial has been enabled for
 * _tutorialDelay seconds. It waits until both buttons have initialized, queues their dialogs, and,
 * if a UFOLockButtonTutorial exists, waits for that tutorial to complete and pauses whenever it is
 * reactivated. Update counts time and ShowTutorialDialog opens the photo hint first, then the
 * video hint. Clicking a button records its hint in PlayerPrefs and shortens the wait for the next
 * hint to _nextDialogDelay, and OnTutorialCompleted fires once both hints are recorded.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;




public class CameraButtonsTutorial : MonoBehaviour
{
	public event System.Action OnTutorialCompleted;


	[SerializeField]
	private float _tutorialDelay = 120f;
	[SerializeField]
	private float _nextDialogDelay = 5f;
	[SerializeField]
	private CameraButton _photoButton;
	[SerializeField]
	private CameraButton _videoButton;

	private AlertDialogQueueController _dialogQueue;
	private UFOLockButtonTutorial _ufoLockButtonTutorial;
	private bool _photoButtonInitialized;
	private bool _videoButtonInitialized;

	private bool _tutorialEnabled;
	private float _elapsedTime;
	private float _showDialogDelay;
	private ButtonAlertDialog _currentInfoDialog;
	private void Awake()
	{
		_photoButton.OnInitialized += _photoButton_OnInitialized;
		_videoButton.OnInitialized += _videoButton_OnInitialized;

		// An inactive button does not run Start and so never raises OnInitialized; it is counted
		// as initialized here.
		if(!_photoButton.gameObject.activeSelf)
		{
			_photoButton_OnInitialized();
        }

		if(!_videoButton.gameObject.activeSelf)
		{
			_videoButton_OnInitialized();
		}

        _ufoLockButtonTutorial = FindObjectOfType<UFOLockButtonTutorial>();

		_dialogQueue = this.GetOrAddComponent<AlertDialogQueueController>();
    }

	private void OnDestroy()
	{
		OnTutorialCompleted = null;

        _photoButton = null;
        _videoButton = null;

		_dialogQueue = null;
		if (_ufoLockButtonTutorial)
		{
			_ufoLockButtonTutorial.OnTutorialReactivated -= _ufoLockButtonTutorial_OnTutorialReactivated;
			_ufoLockButtonTutorial.OnTutorialCompleted -= _ufoLockButtonTutorial_OnTutorialCompleted;
		}
		_ufoLockButtonTutorial = null;
		_currentInfoDialog = null;
    }

	private void _photoButton_OnInitialized()
	{
		_photoButtonInitialized = true;

		if(_photoButton.gameObject.activeSelf)
		{
			// The dialog name forms the PlayerPrefs key, e.g. "camera_tutorial:photo_info".
			_photoButton.InfoDialog.name = "photo_info";
			_photoButton.InfoDialog.SetArrows(1);
			_photoButton.Button.AddOnClickCallback(_photoButton_OnClickCallback);
		}

		CameraButtonInitialized();
    }

    private void _videoButton_OnInitialized()
    {
		_videoButtonInitialized = true;

		if(_videoButton.gameObject.activeSelf)
		{
			_videoButton.InfoDialog.name = "video_info";
			_videoButton.InfoDialog.SetArrows(1);
			_videoButton.Button.AddOnClickCallback(_videoButton_OnClickCallback);
		}

		CameraButtonInitialized();
	}

	private void CameraButtonInitialized()
    {
		if(_photoButtonInitialized && _videoButtonInitialized)
		{
            Initialize();
        }
    }

    private void Initialize()
	{
		if(_dialogQueue)
		{
			_dialogQueue.AddDialogGroup(new AlertDialogQueueController.AlertDialogGroup() { Dialogs = new AlertDialog[] { _photoButton.InfoDialog } });
            _dialogQueue.AddDialogGroup(new AlertDialogQueueController.AlertDialogGroup() { Dialogs = new AlertDialog[] { _videoButton.InfoDialog } });
        }

		if (_ufoLockButtonTutorial)
		{
            _ufoLockButtonTutorial.OnTutorialReactivated += _ufoLockButtonTutorial_OnTutorialReactivated;
            _ufoLockButtonTutorial.OnTutorialCompleted += _ufoLockButtonTutorial_OnTutorialCompleted;

			// Returns before enabling; the completion handler enables the tutorial later instead.
			if(!_ufoLockButtonTutorial.IsTutorialFinished()) { return; }
		}

		EnableTutorial();
	}

    private void _ufoLockButtonTutorial_OnTutorialCompleted()
    {
		EnableTutorial();
    }

    private void _ufoLockButtonTutorial_OnTutorialReactivated()
    {
		DisableTutorial();
    }

    private void EnableTutorial()
	{
		// A second enable does not reset a timer that is already running.
		if(_tutorialEnabled) { return; }

		if(IsTutorialFinished()) { return; }

		_tutorialEnabled = true;

		_showDialogDelay = _tutorialDelay;
		_elapsedTime = 0f;
    }

	private void DisableTutorial()
	{
        _tutorialEnabled = false;

		// Only the timer is reset; _showDialogDelay keeps its value for the next enable.
		_elapsedTime = 0f;
    }

	private void Update()
	{
		if(!_tutorialEnabled) { return; }

		_elapsedTime += Time.deltaTime;
		// Once past the delay, this calls ShowTutorialDialog every frame; that method returns
		// early while the hint is open, so each hint is opened once.
		if(_elapsedTime >= _showDialogDelay)
		{
			ShowTutorialDialog();
		}
	}

	private void ShowTutorialDialog()
	{
		if(!LoadDialogShown(_photoButton.InfoDialog))
		{
            if(_photoButton.InfoDialog.IsOpen) { return; }
			_currentInfoDialog = _photoButton.InfoDialog;
            _photoButton.InfoDialog.OpenSelf("<b>tap</b>\nto snap a photo");
			_photoButton.InfoDialog.AutoClose = false;
        }
		else if(!LoadDialogShown(_videoButton.InfoDialog))
		{
            if (_videoButton.InfoDialog.IsOpen) { return; }
            _currentInfoDialog = _videoButton.InfoDialog;
            _videoButton.InfoDialog.OpenSelf("<b>tap</b>\nto record video");
			_videoButton.InfoDialog.AutoClose = false;
        }
	}

	private void _videoButton_OnClickCallback()
	{
		CameraButtonOnClickCallback(_videoButton, _videoButton_OnClickCallback);
    }

	private void _photoButton_OnClickCallback()
	{
        CameraButtonOnClickCallback(_photoButton, _photoButton_OnClickCallback);
    }

	private void CameraButtonOnClickCallback(CameraButton button, UnityEngine.Events.UnityAction onClickCallback)
	{
		// The timer resets only when the tutorial itself opened this dialog. E.g. after the photo
		// hint is tapped away with _nextDialogDelay 5, the video hint opens 5 s later.
		if(button.InfoDialog.IsOpen && button.InfoDialog == _currentInfoDialog)
		{
			button.InfoDialog.CloseSelf();

			_showDialogDelay = _nextDialogDelay;
			_elapsedTime = 0f;
		}

        SaveDialogShown(button.InfoDialog);
        // The callback is removed after the first click, so each button records its hint only
        // once.
        button.Button.RemoveOnClickCallback(onClickCallback);
    }

    private bool LoadDialogShown(ButtonAlertDialog dialog)
	{
		// A null dialog, such as one on a button whose Start never ran, counts as shown and does
		// not hold up completion.
		if(!dialog) { return true; }

        return PlayerPrefs.GetInt("camera_tutorial:" + dialog.name, 0) > 0;
    }

	private void SaveDialogShown(ButtonAlertDialog dialog)
	{
		// Saving only when not yet recorded means OnTutorialCompleted fires only on the click that
		// records the last missing hint.
		if(!LoadDialogShown(dialog))
		{
            PlayerPrefs.SetInt("camera_tutorial:" + dialog.name, 1);
            PlayerPrefs.Save();

            if(IsTutorialFinished())
            {
                if(OnTutorialCompleted != null) { OnTutorialCompleted(); }
            }
        }
    }

	public bool IsTutorialFinished()
	{
        return LoadDialogShown(_videoButton.InfoDialog) && LoadDialogShown(_photoButton.InfoDialog);
    }
}
