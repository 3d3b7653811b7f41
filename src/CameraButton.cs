/*
 * Base for a button whose click needs photo-library permission before a subclass acts. Start finds
 * the button and its info dialog, registers the click handler, lets the subclass set its texts and
 * then raises OnInitialized. When permission is undetermined, access is requested and the handler
 * runs again after the reply. When it is denied, the first click swaps the icon to a settings
 * sprite and shows a tutorial, and a later click requests access again. Once permitted, the
 * subclass restores its sprite and OnButtonClicked runs.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RuntimeStandardButton))]
public abstract class CameraButton : MonoBehaviour
{
    public event System.Action OnInitialized;

	public StandardButton Button  { get { return _button; } }
	public ButtonAlertDialog InfoDialog { get { return _infoDialog; } }

	[Header("Settings")]
	[SerializeField]
	private Sprite _settingsSprite;
	[SerializeField]
	private float _openSettingsInfoTime = 5f;

	protected StandardButton _button;
	protected ButtonAlertDialog _infoDialog;
	protected string _dialogSettingsText;

	private float _elapsedTime;
	private bool _isSettings;


	protected virtual void Start()
	{
		_button = GetComponentInChildren<StandardButton>(true);
		_infoDialog = GetComponentInChildren<ButtonAlertDialog>(true);
		_button.AddOnClickCallback(_button_OnClickCallback);

		SetDialogTexts();

		if(OnInitialized != null) { OnInitialized(); }
	}

	protected virtual void OnDestroy()
	{
		OnInitialized = null;

		_settingsSprite = null;

		_button = null;
		_infoDialog = null;
		_dialogSettingsText = null;
	}

	private void _button_OnClickCallback()
	{
		if(NativePermissionChecks.GetPhotosAuthorizationStatus() == AuthorizationStatus.NotDetermined)
		{
			// Reruns whatever the reply was; a denied reply then goes through the denied branch
			// below.
			NativePermissionChecks.RequestPhotosAccess((bool authorized) => { _button_OnClickCallback(); });
			return;
		}

		if(NativePermissionChecks.GetPhotosAuthorizationStatus() == AuthorizationStatus.Denied)
		{
			if(!_isSettings)
			{
				_isSettings = true;
				_button.SetIcon(_settingsSprite, true, true);
				ShowSettingsTutorial();
            }
			else
			{
				NativePermissionChecks.RequestPhotosAccess((bool authorized) =>
				{
					if(authorized)
					{
						_button_OnClickCallback();
                    }
				});
				// The branch is reached only in settings mode, so the tutorial dialog is closed as
				// access is requested.
				if(_isSettings) { _infoDialog.CloseSelf(); }
            }

			return;
		}
		else
		{
			if(_isSettings)
			{
				_isSettings = false;
				UpdateButtonSprite();
			}
		}

		OnButtonClicked();
	}

	private void ShowSettingsTutorial()
	{
		_infoDialog.OpenSelf(_dialogSettingsText);
		_infoDialog.AutoClose = true;
	}

	protected abstract void SetDialogTexts();
	protected abstract void OnButtonClicked();
	protected abstract void UpdateButtonSprite();
}
