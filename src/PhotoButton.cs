/*
 * Specializes a camera button for taking photos. It sets the storage-permission hint text, uses
 * the photo sprite as its icon, and on click raises the photo-taken event if one is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class PhotoButton : CameraButton
{
    #region Serializable

    [Header("Photo")]

    [SerializeField]
    private Sprite _photoSprite;

    [SerializeField]
    private GameEvent _photoTaken;

    #endregion

    #region Public Members

    public GameEvent PhotoTaken
    {
        get { return _photoTaken; }
    }

    #endregion

    #region MonoBehaviour Members

    protected override void OnDestroy()
    {
        base.OnDestroy();

        _photoSprite = null;
        _photoTaken = null;
    }

    #endregion

    #region Protected Members

    protected override void SetDialogTexts()
    {
        _dialogSettingsText = "<b>snap photos</b>\nby allowing <i>\"storage\"</i> in the settings";
    }

    protected override void UpdateButtonSprite()
    {
        _button.SetIcon(_photoSprite);
    }

    /// <summary>
    /// Does not call the base click handler, so a click only refreshes the icon and raises the
    /// event.
    /// </summary>
    protected override void OnButtonClicked()
    {
        UpdateButtonSprite();

        if (_photoTaken)
        {
            _photoTaken.Raise(this);
        }
    }
    #endregion
}
