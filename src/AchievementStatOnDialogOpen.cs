/*
 * Adds one to the assigned achievement statistic each time a dialog open is reported to this
 * handler, provided a statistic is assigned.
 */
using UnityEngine;

public class AchievementStatOnDialogOpen : MonoBehaviour, IOpenDialogHandler
{
    [SerializeField] AchievementStatistic _statistic;

    void OnDestroy()
    {
        _statistic = null;
    }

    public void OnOpenDialog(UIEventRaiseData data, UIHierarchyDirection direction)
    {
        if (_statistic)
            _statistic.Value++;
    }
}
