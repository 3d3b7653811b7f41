/*
 * Builds one photo entry per slot under the locations transform, pairing slot i with scrapbook
 * photo achievement i, and keeps those entries in step with the achievements. Each time the dialog
 * is enabled it refreshes every entry. It then plays the reveal animation for photos still flagged
 * new, one after another in the order they were earned. Achievement events either refresh matching
 * entries or restart the reveal. Clicking an earned entry raises the view event carrying its
 * photo. Awake must build the entries before OnEnable reads them, which Unity's call order gives
 * on first activation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScrapbookDialog : MonoBehaviour
{
    [SerializeField]
    ScrapbookPhotoEntry _scrapbookEntryPrefab;
    [SerializeField]
    Transform _scrapbookLocations;
    [SerializeField]
    UIEvent _viewPhotoEvent;

    /// <summary>
    /// One per slot, sized once in Awake; index i pairs slot child i with photo i.
    /// </summary>
    ScrapbookPhotoEntry[] _scrapbookEntries;

    void Awake()
    {
        var scrapbookPhotos = MonoSingleton<AchievementsManager>.Instance.GetAchievements<ScrapbookPhoto>();

        // create as many scrapbook entries as we can
        var count = Mathf.Min(_scrapbookLocations.childCount, scrapbookPhotos.Count);
        // Example: 6 slots and 10 photos give 6 entries; photos 7 to 10 get no entry and no
        // handlers here.
        _scrapbookEntries = new ScrapbookPhotoEntry[count];

        for (int i = 0; i < count; i++)
        {
            _scrapbookEntries[i] = CreateScrapbookEntry(_scrapbookLocations.GetChild(i), scrapbookPhotos[i]);
            _scrapbookEntries[i].OnShowPhoto += scrapbookEntry_OnShowPhoto;
            // OnDestroy removes these handlers by walking every photo the manager returns, not
            // only the ones wired here.
            scrapbookPhotos[i].OnAchieved += scrapbookPhoto_OnAchieved;
            scrapbookPhotos[i].OnUpdated += scrapbookPhoto_OnUpdated;
        }

        // pull the achieved photos to the end of sibling order
        // so that they appear on top of the other photos
        for (int i = 0; i < count; i++)
        {
            if (_scrapbookEntries[i].ScrapbookPhoto &&
                _scrapbookEntries[i].ScrapbookPhoto.IsAchieved)
            {
                // The entry is a child of its slot, so the slot itself is reordered; earned slots
                // end up drawn over unearned ones.
                _scrapbookEntries[i].transform.parent.SetAsLastSibling();
            }
        }
    }

    void OnDestroy()
    {
        // Skipped when the singleton reports it is unavailable, so teardown doesn't fetch the
        // manager.
        if (MonoSingleton<AchievementsManager>.isSingletonAvailable)
        {
            var photos = MonoSingleton<AchievementsManager>.Instance.GetAchievements<ScrapbookPhoto>();

            for (int i = 0; i < photos.Count; i++)
            {
                photos[i].OnAchieved -= scrapbookPhoto_OnAchieved;
                photos[i].OnUpdated -= scrapbookPhoto_OnUpdated;
            }
        }

        _scrapbookLocations = null;
        _viewPhotoEvent = null;
    }

    void OnEnable()
    {
        // Refresh runs first so new photos are reset to their empty card before the reveal starts;
        // a reveal already running is stopped and restarted.
        for (int i = 0; i < _scrapbookEntries.Length; i++)
        {
            _scrapbookEntries[i].Refresh();
        }

        StopAllCoroutines();
        StartCoroutine(RunShowNewPhotos());
    }

    void OnDisable()
    {
        StopAllCoroutines();
    }

    ScrapbookPhotoEntry CreateScrapbookEntry(Transform parent, ScrapbookPhoto scrapbookPhoto)
    {
        var entry = Instantiate(_scrapbookEntryPrefab, parent);
        entry.Setup(scrapbookPhoto);
        return entry;
    }

    /// <summary>
    /// Collects entries whose photo is flagged new, sorts them by achieved time, then reveals them
    /// one at a time, each waiting for its animation callback and a 0.1 s gap before the next.
    /// </summary>
    IEnumerator RunShowNewPhotos()
    {
        // create list of all the NEW photos
        List<ScrapbookPhotoEntry> newPhotos = new List<ScrapbookPhotoEntry>();
        for (int i = 0; i < _scrapbookEntries.Length; i++)
        {
            if (_scrapbookEntries[i].ScrapbookPhoto &&
                _scrapbookEntries[i].ScrapbookPhoto.IsNew)
            {
                newPhotos.Add(_scrapbookEntries[i]);
            }
        }

        // sort entries by date achieved (oldest -> newest)
        newPhotos.Sort(
        delegate (ScrapbookPhotoEntry a, ScrapbookPhotoEntry b)
        {
            // Ascending order, so a photo earned earlier plays first.
            return a.ScrapbookPhoto.AchievedDateTime.CompareTo(b.ScrapbookPhoto.AchievedDateTime);
        }
        );

        // wait a beat before starting
        yield return new WaitForSeconds(0.75f);

        for (int i = 0; i < newPhotos.Count; i++)
        {
            // pull it to the end of the siblings so it animates in on top of the other entries
            newPhotos[i].transform.parent.SetAsLastSibling();
            bool animating = true;
            // This callback is the only place MarkAsOld runs here; if the entry kills its tween on
            // OnDisable first, the call is not reached and the photo stays new.
            newPhotos[i].StartNewAnimation(
                delegate (ScrapbookPhotoEntry be)
                {
                    animating = false;

                    // the photo is no longer new once its animation has played
                    be.ScrapbookPhoto.MarkAsOld();
                }
            );

            // Polls the flag each frame; stopping this coroutine does not stop the entry's tween,
            // whose callback still runs.
            yield return new WaitWhile(() => animating);

            // wait a beat before the next photo
            yield return new WaitForSeconds(0.1f);
        }

        yield return null;
    }

    void scrapbookPhoto_OnAchieved(Achievement achievement)
    {
        // StartCoroutine can't run on an inactive object, so a photo earned while the dialog is
        // hidden is revealed by OnEnable instead.
        if (achievement.IsAchieved && achievement.IsNew && gameObject.activeInHierarchy)
        {
            StopAllCoroutines();
            StartCoroutine(RunShowNewPhotos());
        }
    }

    void scrapbookPhoto_OnUpdated(Achievement achievement)
    {
        for (int i = 0; i < _scrapbookEntries.Length; i++)
        {
            // Matches by reference; the cast relies on handlers being added only to ScrapbookPhoto
            // achievements.
            if (_scrapbookEntries[i].ScrapbookPhoto == ((ScrapbookPhoto)achievement))
            {
                _scrapbookEntries[i].Refresh();
            }
        }
    }

    void scrapbookEntry_OnShowPhoto(ScrapbookPhotoEntry entry)
    {
        // Clicks on unearned slots do nothing.
        if (entry && entry.ScrapbookPhoto && entry.ScrapbookPhoto.IsAchieved)
        {
            _viewPhotoEvent.Raise(this, new ScrapbookPhotoRaiseData(entry.ScrapbookPhoto));
        }
    }
}

/// <summary>
/// Payload for the view-photo event, handing the clicked photo to its listeners.
/// </summary>
public class ScrapbookPhotoRaiseData : UIEventRaiseData.RaiseData
{
    public ScrapbookPhotoRaiseData(ScrapbookPhoto scrapbookPhoto)
    {
        ScrapbookPhoto = scrapbookPhoto;
    }

    public ScrapbookPhoto ScrapbookPhoto { get; set; }
}
