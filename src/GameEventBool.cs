/*
 * Event asset type for bool, adding nothing beyond GenericGameEvent.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Events/GameEvent - GameEventBool")]
public class GameEventBool : GenericGameEvent<bool>
{
}
