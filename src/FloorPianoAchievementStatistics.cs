/*
 * Feeds two achievement statistics from piano activity: one counts each key the FloorPiano plays,
 * the other counts NPCs dropped onto the piano. Dropping an NPC also plays the key under it
 * through PlayKeyByHit, which can raise OnPlayKey and so raise the key statistic as well.
 */
using UnityEngine;

public class FloorPianoAchievementStatistics : MonoBehaviour
{
    [SerializeField]
    private ObjectGrabLogic _objectGrabLogic;

    [SerializeField]
    private FloorPiano _floorPiano;
    
    [SerializeField]
    private AchievementStatistic _playKeyStatistic;
    
    [SerializeField]
    private AchievementStatistic _placeNPCStatistic;

    private void Reset()
    {
        // An editor reset fills the piano reference from the same GameObject.
        _floorPiano = GetComponent<FloorPiano>();
    }

    private void Awake()
    {
        _objectGrabLogic.OnPostReleaseInteractable += _objectGrabLogic_OnPostReleaseInteractable;
        _floorPiano.OnPlayKey += _floorPiano_OnPlayKey;
    }

    private void OnDestroy()
    {
        _objectGrabLogic.OnPostReleaseInteractable -= _objectGrabLogic_OnPostReleaseInteractable;
        _floorPiano.OnPlayKey -= _floorPiano_OnPlayKey;

        _objectGrabLogic = null;
        _floorPiano = null;
        _playKeyStatistic = null;
        _placeNPCStatistic = null;
    }

    private void _objectGrabLogic_OnPostReleaseInteractable(object sender, ReleaseInteractableEventArgs e)
    {
        IslandNPC npc = e.Interactable ? e.Interactable.GetComponent<IslandNPC>() : null;
        // The 10-unit ray reaches further than the piano's 1-unit default, so it covers NPCs
        // released above it; the place count rises on any hit, even when the key repeats.
        if (npc && _floorPiano.Raycast(npc.transform, out RaycastHit hit, 10f))
        {
            _floorPiano.PlayKeyByHit(npc.transform, hit);

            if (_placeNPCStatistic)
            {
                _placeNPCStatistic.Value++;
            }
        }
    }

    private void _floorPiano_OnPlayKey(int key)
    {
        if (_playKeyStatistic)
        {
            _playKeyStatistic.Value++;
        }
    }
}
