/*
 * Toggles a campfire on and off when its interactable is clicked. One SetEnabled path keeps the
 * flames, sound, an optional sitting activity and the smoke plume in step. Awake subscribes the
 * click handler and applies the starting state, and each click flips _enabled. The looping fire
 * sound is created once, then paused and resumed rather than replayed.
 */
using DG.Tweening;
using UnityEngine;

public class CampfireSite : MonoBehaviour
{
    [SerializeField]
    private GroupRelaxActivity _sittingActivity;

    [SerializeField]
    private Transform _smokePlume;

    [SerializeField]
    private ParticleSystem _campfireParticleSystem;

    [SerializeField]
    private Interactable _interactable;

    [SerializeField, Space(5)]
    private bool _startEnabled;

    private bool _enabled;

    private AudioObject _fireAudioObject;
    
    private void Awake()
    {
        _interactable.OnClicked += OnClick;
        SetEnabled(_startEnabled);
    }
    
    private void OnClick()
    {
        SetEnabled(!_enabled);
    }

    private void SetEnabled(bool enabled)
    {
        _enabled = enabled;

        if (_sittingActivity != null)
        {
            _sittingActivity.SetActive(enabled);
        }

        // Ignite and extinguish sounds fire only on a real change of state, judged by whether the
        // particles already play, so a repeated call with the same value stays silent.
        if (enabled && !_campfireParticleSystem.isPlaying)
        {
            AudioController.Play("CampfireIgnite", _campfireParticleSystem.transform.position);

            if (_fireAudioObject == null)
            {
                _fireAudioObject = AudioController.Play("CampfireLoop", _campfireParticleSystem.transform.position);
            }
            else
            {
                _fireAudioObject.Play();
            }

            _campfireParticleSystem.Play();
        }
        else if (!enabled && _campfireParticleSystem.isPlaying)
        {
            AudioController.Play("CampfireExtinguish", _campfireParticleSystem.transform.position);

            if (_fireAudioObject != null)
            {
                _fireAudioObject.Pause();
            }
            
            _campfireParticleSystem.Stop();
        }
        
        // Killing first stops an earlier plume tween from fighting this one on rapid toggles.
        _smokePlume.DOKill();
        // SetSpeedBased makes 3 a rate, not a duration; lit shrinks the plume to zero, unlit grows
        // it back to one, after a 0.25 s delay.
        _smokePlume.DOScale(enabled ? Vector3.zero : Vector3.one, 3f).SetSpeedBased().SetEase(Ease.Linear).SetDelay(0.25f).SetId(_smokePlume);
    }
}
