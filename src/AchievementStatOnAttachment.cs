/*
 * Adds _statisticUpdate to the statistic's Value each time the attachment raises
 * OnConnectToAttachment. The handler is attached only while this component is enabled.
 */
using UnityEngine;

/// <summary>
/// Updates parameter value when an attachment connects
/// </summary>
public class AchievementStatOnAttachment : MonoBehaviour
{
    [SerializeField] private Attachment _attachment;
    [SerializeField] [UnityEngine.Serialization.FormerlySerializedAs("_achievementParamater")] private AchievementStatistic _achievementStatistic;
    [UnityEngine.Serialization.FormerlySerializedAs("_parameterValueUpdate")] [SerializeField] private int _statisticUpdate = 1;

    /// <summary>
    /// Editor Reset hook that fills in the attachment on this same object.
    /// </summary>
    private void Reset()
    {
        _attachment = GetComponent<Attachment>();
    }

    private void OnEnable()
    {
        if(_attachment)
        {
            // Subscribes on enable and unsubscribes on disable, so a disabled component does not
            // count connections.
            _attachment.OnConnectToAttachment += _attachment_OnConnectToAttachment;
        }
    }

    private void OnDisable()
    {
        if(_attachment)
        {
            _attachment.OnConnectToAttachment -= _attachment_OnConnectToAttachment;
        }
    }

    private void OnDestroy()
    {
        _attachment = null;
        _achievementStatistic = null;
    }

    /// <summary>
    /// Triggers when an attachment connects to the attachment
    /// </summary>
    private void _attachment_OnConnectToAttachment(AttachmentPoint obj)
    {
        if(_achievementStatistic != null)
        {
            // For example, with Value 3 and the default update of 1, one connection makes it 4.
            _achievementStatistic.Value += _statisticUpdate;
        }
    }
}
