/*
 * Asset type for ARLayer loose instances, creatable from the asset menu.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Loose Instance/ARLayer Instance")]
public class LooseInstanceARLayer : LooseInstanceGeneric<ARLayer>
{
}
