/*
 * Event asset type for SnapshotData, adding nothing beyond GenericGameEvent.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Events/GameEvent - GameEventSnapshot")]
public class GameEventSnapshot : GenericGameEvent<SnapshotData>
{
}
