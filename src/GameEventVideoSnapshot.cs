/*
 * Event asset type for SnapshotVideoData, adding nothing beyond GenericGameEvent.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Events/GameEvent - GameEventVideoSnapshot")]
public class GameEventVideoSnapshot : GenericGameEvent<SnapshotVideoData>
{
}
