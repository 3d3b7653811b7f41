/*
 * Deletes every PlayerPrefs key, saves that state, and resets achievements through the
 * AchievementsManager singleton.
 */
using UnityEngine;

public class ResetSettingsDialog : MonoBehaviour
{

    public void OnResetConfirmed()
    {
        Debug.Log("BOOM... SETTINGS DELETED!");
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();

        MonoSingleton<AchievementsManager>.Instance.ResetAchievements();
    }
}
