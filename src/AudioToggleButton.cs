/*
 * Toggles global audio on and off, stores the choice in PlayerPrefs under "audio_enabled", and
 * shows the matching icon. The target volume is 1 only when audio is enabled and the optional
 * active state is missing or active; otherwise it is 0. Settings are loaded in Awake and OnEnable,
 * a click flips and saves the setting, and active-state changes recompute the volume. Volume
 * changes tween AudioListener.volume over 0.35 s with DOTween, except a mute applied while
 * loading.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class AudioToggleButton : MonoBehaviour
{
    [SerializeField]
    private Image _onIcon;
    [SerializeField]
    private Image _offIcon;

    [Space]
    [SerializeField]
    private ActiveStateBase _activeState;

    private Tween _audioTween;

    private bool _audioEnabled = true;

    private void Awake()
    {
        GetComponentInChildren<Button>().onClick.AddListener(button_OnClick);

        LoadSettings();

        if (_activeState)
        {
            _activeState.OnStateChanged += _activeState_OnStateChanged;
        }
    }

    private void _activeState_OnStateChanged(ActiveStateBase activeStateBase, bool isActive)
    {
        // No instant flag is passed, so active-state changes fade instead of jumping.
        UpdateAudioListener();
    }

    private void OnEnable()
    {
        LoadSettings();
    }

    private void OnDestroy()
    {
        _onIcon = null;
        _offIcon = null;

        if (_activeState)
        {
            _activeState.OnStateChanged -= _activeState_OnStateChanged;
        }

        KillAudioTween();
    }

    // Settings
    private void LoadSettings()
    {
        // A missing key defaults to 1, so audio starts enabled, and any positive stored value
        // counts as on.
        _audioEnabled = PlayerPrefs.GetInt("audio_enabled", 1) > 0;
        // Loading passes instant, so a saved mute takes effect at once instead of fading down.
        OnSettingUpdated(true);
    }

    private void SaveSettings()
    {
        PlayerPrefs.SetInt("audio_enabled", _audioEnabled ? 1 : 0);
        // Save writes the preference to disk right away rather than waiting for application exit.
        PlayerPrefs.Save();
    }

    // Setting updates
    private void button_OnClick()
    {
        _audioEnabled = !_audioEnabled;
        SaveSettings();
        OnSettingUpdated();
    }

    private void OnSettingUpdated(bool updateInstant = false)
    {
        UpdateAudioListener(updateInstant);
        UpdateIcons();
    }

    // Updates
    private void UpdateAudioListener(bool instant = false)
    {
        float vol = 1f;
        if (_activeState && !_activeState.IsActive)
        {
            vol = 0f;
        }
        if (!_audioEnabled)
        {
            vol = 0f;
        }

        // The running tween is killed first so two tweens never drive AudioListener.volume
        // together. The new tween starts from wherever the old one stopped.
        KillAudioTween();

        // Only a mute is applied instantly. A target of 1 fades in over 0.35 s even when instant
        // is true.
        if (instant && vol <= 0f)
        {
            AudioListener.volume = vol;
        }
        else
        {
            _audioTween = DOVirtual.Float(AudioListener.volume, vol, 0.35f, (value) =>
            {
                AudioListener.volume = value;
            });
        }
    }

    private void UpdateIcons()
    {
        _onIcon.gameObject.SetActive(_audioEnabled);
        _offIcon.gameObject.SetActive(!_audioEnabled);
    }

    private void KillAudioTween()
    {
        if (_audioTween != null)
        {
            _audioTween.Kill();
            _audioTween = null;
        }
    }

}
