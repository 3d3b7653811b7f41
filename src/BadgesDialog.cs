/*
 * Builds one BadgeEntry per slot under _badgeLocations and plays reveal animations for badges that
 * are new. Awake sorts the badges, creates the entries, and subscribes to hint and achievement
 * events. OnEnable refreshes every entry and starts RunShowNewBadges, which animates the new
 * badges one at a time in order of achievement time and marks each one old. Showing a hint on one
 * entry hides the others, and a new achievement while the dialog is active starts the sequence
 * again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BadgesDialog : MonoBehaviour
{
    [SerializeField]
    private BadgeEntry _badgeEntryPrefab;

    [SerializeField]
    private Transform _badgeLocations;

    private BadgeEntry[] _badgeEntries;


    private void Awake()
    {
        List<Badge> badges = MonoSingleton<AchievementsManager>.Instance.GetAchievements<Badge>();
        // Only as many entries as both slots and badges allow, e.g. 5 slots and 7 badges give 5
        // entries and two badges get none.
        int badgeCount = Mathf.Min(_badgeLocations.childCount, badges.Count);
        _badgeEntries = new BadgeEntry[badgeCount];

        // Sorts by name in descending order, because b is compared to a, so slot 0 receives the
        // badge whose name sorts last.
        badges.Sort((Badge a, Badge b) => { return b.name.CompareTo(a.name); });

        for(int i = badgeCount - 1; i >= 0; i--)
        {
            _badgeEntries[i] = CreateBadgeEntry(_badgeLocations.GetChild(i), badges[i]);

            _badgeEntries[i].OnShowHint += badgeEntry_OnShowHint;

            // OnDestroy removes this handler from every badge in the manager's list, which covers
            // each badge subscribed here.
            badges[i].OnAchieved += badge_OnAchieved;
        }
    }

    private void OnDestroy()
    {
        // Unsubscribing is skipped entirely when the singleton is not available.
        if(MonoSingleton<AchievementsManager>.isSingletonAvailable)
        {
            List<Badge> badges = MonoSingleton<AchievementsManager>.Instance.GetAchievements<Badge>();

            for(int i = 0; i < badges.Count; i++)
            {
                badges[i].OnAchieved -= badge_OnAchieved;
            }
        }
    }

    private void OnEnable()
    {
        for(int i = 0; i < _badgeEntries.Length; i++)
        {
            _badgeEntries[i].Refresh();
        }

        // Stopping first keeps at most one run of the reveal sequence going.
        StopAllCoroutines();
        StartCoroutine(RunShowNewBadges());
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }

    private BadgeEntry CreateBadgeEntry(Transform parent, Badge badge)
    {
        BadgeEntry badgeEntry = Instantiate(_badgeEntryPrefab, parent);

        badgeEntry.Setup(badge);

        return badgeEntry;
    }

    private IEnumerator RunShowNewBadges()
    {
        List<BadgeEntry> newBadges = new List<BadgeEntry>();

        for(int i = 0; i < _badgeEntries.Length; i++)
        {
            if(_badgeEntries[i].Badge && _badgeEntries[i].Badge.IsNew)
            {
                newBadges.Add(_badgeEntries[i]);
            }
        }

        //Sort newest badges at the end
        newBadges.Sort((BadgeEntry a, BadgeEntry b) => { return a.Badge.AchievedDateTime.CompareTo(b.Badge.AchievedDateTime); });

        // Waits one frame and then 0.75 s before the first reveal.
        yield return null;

        yield return new WaitForSeconds(0.75f);

        UnityEngine.UI.LayoutGroup layoutGroup = _badgeLocations.GetComponent<UnityEngine.UI.LayoutGroup>();
        // A layout group places its children by sibling index, so it is disabled before slots are
        // moved to the end for draw order.
        if(layoutGroup) { layoutGroup.enabled = false; }
        for(int i = 0; i < newBadges.Count; i++)
        {
            // Moving the slot to the end draws it above its neighbours, e.g. while the full badge
            // is scaled up to twice its size.
            newBadges[i].transform.parent.SetAsLastSibling();
            bool animating = true;
            // The callback clears the flag and marks the badge old so a later run does not replay
            // it.
            newBadges[i].StartNewAnimation((BadgeEntry be) => { animating = false; be.Badge.MarkAsOld(); });
            yield return new WaitWhile(() => { return animating; });
            yield return new WaitForSeconds(0.1f);
        }

        yield return null;
    }

    private void badgeEntry_OnShowHint(BadgeEntry badgeEntry)
    {
        for(int i = 0; i < _badgeEntries.Length; i++)
        {
            if(_badgeEntries[i] != badgeEntry)
            {
                _badgeEntries[i].HideHint(false);
            }
        }

        // Brings the hinted entry's slot to the front so its bubble overlaps the neighbouring
        // slots.
        badgeEntry.transform.parent.SetAsLastSibling();
    }

    private void badge_OnAchieved(Achievement achievement)
    {
        // Unity cannot start a coroutine on an inactive object; while inactive, the next OnEnable
        // runs the reveal instead.
        if(achievement.IsAchieved && achievement.IsNew && gameObject.activeInHierarchy)
        {
            StopAllCoroutines();
            StartCoroutine(RunShowNewBadges());
        }
    }
}
