/*
 * Sets the sibling CanvasScaler's reference resolution from the screen's physical diagonal in
 * inches. UpdateSize gets the diagonal from Helpers, InchesToScreenSize sorts it into small,
 * medium or large, and OnSizeChanged writes the matching resolution. When an override settings
 * asset is assigned, every threshold and resolution comes from it instead of the local fields.
 * Start runs this once, in edit mode too; call UpdateSize again after the screen changes.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[ExecuteInEditMode]
[RequireComponent(typeof(CanvasScaler))]
public class PhysicalCanvasScaleSetter : UIBehaviour
{
	public enum ScreenSize
	{
		SmallDevice,
		MediumDevice,
		LargeDevice,
	}
	#region Fields

	[SerializeField]
	[Tooltip("Settings object to override the settings")]
	[Space]
	private PhysicalCanvasScaleSettings m_OverrideSettings;

	[Header("Screen Sizes in Inches")]
	[SerializeField]
	private float m_MaxSmallScreenSize = 6.5f;
	[SerializeField]
	private float m_MaxMediumScreenSize = 11.5f;
	[Space]
	[SerializeField]
    [Tooltip("Reference resolution to use on e.g. a phone.")]
    private Vector2 m_SmallDeviceReference = new Vector2(900, 900);
	[SerializeField]
	[Tooltip("Reference resolution to use on e.g. a tablet.")]
	private Vector2 m_MediumDeviceReference = new Vector2(1200, 1200);
	[Tooltip("Reference resolution to use on e.g. a laptop computer.")]
	[SerializeField]
	private Vector2 m_LargeDeviceReference = new Vector2(1600, 1600);
	#endregion

	#region Methods

	protected override void Start()
	{
		base.Start();

		UpdateSize();

	}
	protected override void OnDestroy()
	{
		base.OnDestroy();

        // Dropping the reference makes any later call fall back to the local fields.
        m_OverrideSettings = null;
	}

	public void UpdateSize()
    {
		OnSizeChanged(InchesToScreenSize(Helpers.GetPhysicalScreenSize()));
    }

    private void OnSizeChanged(ScreenSize screenSize)
    {
		switch (screenSize)
        {
            case ScreenSize.SmallDevice:
				GetComponent<CanvasScaler>().referenceResolution = m_OverrideSettings ? m_OverrideSettings.SmallDeviceReference : m_SmallDeviceReference;
				break;

            case ScreenSize.MediumDevice:
				GetComponent<CanvasScaler>().referenceResolution = m_OverrideSettings ? m_OverrideSettings.MediumDeviceReference : m_MediumDeviceReference;
				break;

            case ScreenSize.LargeDevice:
				GetComponent<CanvasScaler>().referenceResolution = m_OverrideSettings ? m_OverrideSettings.LargeDeviceReference : m_LargeDeviceReference;
				break;
        }
	}

	public ScreenSize InchesToScreenSize(float physicalScreenSize)
	{
		var maxSmallScreenSizeValue = m_OverrideSettings ? m_OverrideSettings.MaxSmallScreenSize : m_MaxSmallScreenSize;
		// Thresholds are inclusive: with defaults, 4.59 and exactly 6.5 inches are small, 10
		// inches is medium, 13 inches is large.
		if (physicalScreenSize <= maxSmallScreenSizeValue)
			return ScreenSize.SmallDevice;

		var maxMediumScreenSizeValue = m_OverrideSettings ? m_OverrideSettings.MaxMediumScreenSize : m_MaxMediumScreenSize;
		if (physicalScreenSize <= maxMediumScreenSizeValue)
			return ScreenSize.MediumDevice;

		return ScreenSize.LargeDevice;
	}
	#endregion
}
