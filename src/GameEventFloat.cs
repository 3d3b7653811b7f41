/*
 * Event asset type for float, adding nothing beyond GenericGameEvent.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Events/GameEvent - GameEventFloat")]
public class GameEventFloat : GenericGameEvent<float>
{
}
