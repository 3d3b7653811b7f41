/*
 * Shows or hides this object depending on whether any achievement of type T from the achievements
 * manager is flagged as new. Awake subscribes to every such achievement's update event. Each
 * update and each enable re-runs the check, and OnDestroy unsubscribes.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class AchievementAlertIcon<T> : MonoBehaviour where T : Achievement
{
    void Awake()
    {
        var achievements = MonoSingleton<AchievementsManager>.Instance.GetAchievements<T>();
        for (int i = 0; i < achievements.Count; i++)
        {
            achievements[i].OnUpdated += achievement_OnUpdated;
        }

        Refresh();
    }

    void OnDestroy()
    {
        // Unsubscribing is skipped when the manager singleton is not available during teardown.
        if(MonoSingleton<AchievementsManager>.isSingletonAvailable)
        {
            var achievements = MonoSingleton<AchievementsManager>.Instance.GetAchievements<T>();
            for (int i = 0; i < achievements.Count; i++)
            {
                achievements[i].OnUpdated -= achievement_OnUpdated;
            }
        }
    }

    void OnEnable()
    {
        Refresh();
    }

    void achievement_OnUpdated(Achievement achievement)
    {
        Refresh();
    }

    void Refresh()
    {
        // The subscriptions from Awake stay in place while the object is inactive, so an
        // achievement update can switch it back on even though OnEnable will not run.
        gameObject.SetActive(CheckForNewAchievements());
    }

    bool CheckForNewAchievements()
    {
        var achievements = MonoSingleton<AchievementsManager>.Instance.GetAchievements<T>();
        for (int i = 0; i < achievements.Count; i++)
        {
            if (achievements[i].IsNew)
                return true;
        }

        return false;
    }
}
