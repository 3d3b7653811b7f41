/*
 * On Awake, gives the trackables and gradient to every HeatmapCamera on this object or its
 * children and starts each one recording. All cameras therefore begin accumulating on the same
 * frame.
 */
using UnityEngine;

public class Heatmap : MonoBehaviour
{
    /// <summary>
    /// Trackables to track
    /// </summary>
    [SerializeField] private Transform[] _trackables;

    /// <summary>
    /// Color gradient for representing hotness
    /// </summary>
    [SerializeField] private Gradient _gradient;

    /// <summary>
    /// Cameras to perform heatmaps
    /// </summary>
    private HeatmapCamera[] _cameras;

    private void Awake()
    {
        //Grab cameras
		_cameras = GetComponentsInChildren<HeatmapCamera>();

        //Init cameras and start tracking
		for(int i = 0; i < _cameras.Length; i++)
		{
            HeatmapCamera camera = _cameras[i];
			// Setup has to come before Record, because Update uses the arrays Setup allocates.
			camera.Setup(_trackables, _gradient);
			camera.Record();
		}
    }
}
