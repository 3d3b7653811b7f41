/*
 * Adds a fixed amount to an achievement statistic each time an Interactable raises OnClicked. The
 * handler is subscribed in OnEnable and removed in OnDisable, both only while the interactable
 * reports itself clickable. Start looks for a missing reference on the same GameObject. With no
 * statistic assigned, clicks change nothing.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class AchievementStatOnInteractableClick : MonoBehaviour
{
    [SerializeField]
    private Interactable _interactable;

    [SerializeField, FormerlySerializedAs("_achievementParameter")]
    private AchievementStatistic _achievementStatistic;

    [SerializeField, FormerlySerializedAs("_parameterValueUpdate")]
    private int _statisticUpdate = 1;

    private void Reset()
    {
        // Reset runs in the editor when the component is added or reset, so a sibling Interactable
        // is assigned by default.
        _interactable = GetComponent<Interactable>();
    }

    private void Start()
    {
        if (!_interactable)
        {
            _interactable = GetComponent<Interactable>();
            // OnEnable already ran without it, so it subscribes now.
            OnEnable();
        }

        if (!_interactable)
        {
            Debug.LogWarning("missing interactable.cs script");
        }
    }

    private void OnEnable()
    {
        if (_interactable && _interactable.IsClickable())
        {
            _interactable.OnClicked += _interactable_OnClick;
        }
    }

    private void OnDisable()
    {
        if (_interactable && _interactable.IsClickable())
        {
            _interactable.OnClicked -= _interactable_OnClick;
        }
    }

    private void OnDestroy()
    {
        _interactable = null;
        _achievementStatistic = null;
    }

    private void _interactable_OnClick()
    {
        if (_achievementStatistic != null)
        {
            // The statistic changes by _statisticUpdate, which defaults to 1; a negative value
            // lowers it.
            _achievementStatistic.Value += _statisticUpdate;
        }
    }
}
