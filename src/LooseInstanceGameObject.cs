/*
 * Creatable asset that holds one GameObject instance at runtime.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Loose Instance/GameObject Instance")]
public class LooseInstanceGameObject : LooseInstanceGeneric<GameObject>
{
}
