/*
 * Asset holding the same five values and defaults as the scale setter's local fields; a setter
 * with this assigned reads all of them from here.
 */
using UnityEngine;

[CreateAssetMenu(menuName = ("Utils/PhysicalCanvasScaleSettings"))]
public class PhysicalCanvasScaleSettings : ScriptableObject 
{
	[Header("Screen Sizes in Inches")]
	public float MaxSmallScreenSize = 6.5f;
    public float MaxMediumScreenSize = 11.5f;
    [Space]
    [Tooltip("Reference resolution to use on e.g. a phone.")]
    public Vector2 SmallDeviceReference = new Vector2(900, 900);
    [Tooltip("Reference resolution to use on e.g. a tablet.")]
    public Vector2 MediumDeviceReference = new Vector2(1200, 1200);
    [Tooltip("Reference resolution to use on e.g. a laptop computer.")]
    public Vector2 LargeDeviceReference = new Vector2(1600, 1600);
}
