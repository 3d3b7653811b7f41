/*
 * Event asset type for GameObject, adding nothing beyond GenericGameEvent.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Events/GameEvent - GameEventGameObject")]
public class GameEventGameObject : GenericGameEvent<GameObject>
{
}
