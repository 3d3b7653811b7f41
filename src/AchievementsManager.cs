/*
 * A persistent singleton that loads every achievement and statistic from PlayerPrefs on Awake and
 * listens to their OnUpdated events. It writes each one back as soon as it changes. Keys are a
 * type prefix plus the object's GetID(). Statistics are written only when IsPersistent is set.
 * ResetAchievements zeroes everything, writes all keys and then flushes them with a single
 * PlayerPrefs.Save.
 */
using UnityEngine;

public class AchievementsManager : MonoSingleton<AchievementsManager>
{
    /// <summary>
    /// Achievements
    /// </summary>
    [SerializeField] private Achievement[] _achievements = null;

    /// <summary>
    /// Statistics
    /// </summary>
    [SerializeField] private AchievementStatistic[] _statistics = null;

    public Achievement[] Achievements { get { return _achievements; } }
    public AchievementStatistic[] Statistics { get { return _statistics; } }

    private void Awake()
    {
        //Enforce singleton
        if (Instance != this)
        {
            // A duplicate is disabled, not destroyed, and skips loading and subscribing, so only
            // the first instance saves.
            enabled = false;
            return;
        }
        DontDestroyOnLoad(gameObject);

        //Load
        LoadAchievements();

        //Listen to Changes
        for(int i = 0; i < _achievements.Length; i++)
        {
            // Subscribing after loading means any OnUpdated raised during deserializing reaches no
            // save handler here.
            _achievements[i].OnUpdated += _achievement_OnUpdated;
        }
        for(int i = 0; i < _statistics.Length; i++)
        {
            _statistics[i].OnUpdated += _statistic_OnUpdated;
        }
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        _achievements = null;
        _statistics = null;
    }

    /// <summary>
    /// Load all achievements and statistics
    /// </summary>
    private void LoadAchievements()
    {
        for(int i = 0;i < _achievements.Length;i++)
        {
            LoadSerializable(_achievements[i], "achievement:");
        }
        for(int i = 0; i < _statistics.Length; i++)
        {
            LoadSerializable(_statistics[i], "achievement_statistic:");
        }
    }

    /// <summary>
    /// Save all achievements and statistics
    /// </summary>
    private void SaveAchievements()
    {
        for (int i = 0; i < _achievements.Length; i++)
        {
            // Passing false only sets each key; the one Save call below flushes them all together.
            SaveAchievement(_achievements[i], false);
        }
        for (int i = 0; i < _statistics.Length; i++)
        {
            SaveStatistic(_statistics[i], false);
        }
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Save individual achievement
    /// </summary>
    private void SaveAchievement(Achievement achievement, bool save = true)
    {
        SaveSerializable(achievement, "achievement:", save);
    }

    /// <summary>
    /// Save individual statistic
    /// </summary>
    private void SaveStatistic(AchievementStatistic statistic, bool save = true)
    {
        // Non-persistent statistics are never written here, so their value is not carried into
        // later sessions by this method.
        if(statistic.IsPersistent)
        {
            SaveSerializable(statistic, "achievement_statistic:", save);
        }
    }

    /// <summary>
    /// Handle serializing to playerprefs
    /// </summary>
    private void SaveSerializable(IAchievementSerializable serializable, string playerPrefsKey, bool save)
    {
        string valueString = serializable.Serialize();
        // An empty serialization writes nothing, which leaves any previously stored value for that
        // id in place.
        if (!string.IsNullOrEmpty(valueString))
        {
            string id = serializable.GetID();
            PlayerPrefs.SetString(playerPrefsKey + id, serializable.Serialize());
        }
        if (save)
        {
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Handle deserializing from playerprefs
    /// </summary>
    private void LoadSerializable(IAchievementSerializable serializable, string playerPrefsKey)
    {
        string id = serializable.GetID();
        // A missing or empty key leaves the object with whatever state it already had.
        string valueString = PlayerPrefs.GetString(playerPrefsKey + id, null);
        if (!string.IsNullOrEmpty(valueString))
        {
            serializable.Deserialize(valueString);
        }
    }

    /// <summary>
    /// Triggers when an achievement is updated
    /// </summary>
    private void _achievement_OnUpdated(Achievement achievement)
    {
        SaveAchievement(achievement);
    }

    /// <summary>
    /// Triggers when a statistic is updated
    /// </summary>
    private void _statistic_OnUpdated(AchievementStatistic statistic)
    {
        SaveStatistic(statistic);
    }

    /// <summary>
    /// Grab all of a certain type of achievement
    /// </summary>
    public System.Collections.Generic.List<T> GetAchievements<T>() where T : Achievement
    {
        // Filters by runtime type and skips null slots. For example, asking for a subclass returns
        // only the entries of that class or its subclasses.
        System.Collections.Generic.List<T> achievements = new System.Collections.Generic.List<T>();
        for(int i = 0; i < _achievements.Length; i++)
        {
            if(_achievements[i] != null && _achievements[i] is T)
            {
                achievements.Add((T)_achievements[i]);
            }
        }
        return achievements;
    }

    /// <summary>
    /// Can also be run from the component's context menu in the inspector.
    /// </summary>
    [ContextMenu("Reset Achievements")]
    public void ResetAchievements()
    {
        //Reset stats
        for (int i = 0; i < _statistics.Length; i++)
        {
            _statistics[i].Value = 0;
        }

        //Reset achievements
        for (int i = 0; i < _achievements.Length; i++)
        {
            _achievements[i].Reset();
        }

        //Save
        SaveAchievements();
    }
}
