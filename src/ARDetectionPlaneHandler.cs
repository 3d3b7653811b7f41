/*
 * Spawns a visualizer prefab for ARCore tracked planes and keeps a list of ARPlane objects
 * reported back through PlaneSpawned. StartPlaneTracking visualizes every plane already known,
 * then enables per-frame polling only when the session type is ARSession. While enabled and the AR
 * layer is in its placement phase, Update visualizes newly detected planes. StopPlaneTracking
 * destroys the registered plane objects and clears both lists.
 */
using System.Collections.Generic;
using UnityEngine;
using GoogleARCore;
using GoogleARCore.Examples.Common;

public class ARDetectionPlaneHandler : MonoBehaviour
{
    [SerializeField, Header("DetectionPlane")]
    private GameObject _detectionPlanePrefabAndroid;
    [SerializeField]
    private GameObject _detectionPlanePrefabIOS;

    private List<ARPlane> _detectedPlanes = new List<ARPlane>();
    public List<ARPlane> DetectedPlanes => _detectedPlanes;

    private List<TrackedPlane> m_NewPlanes = new List<TrackedPlane>();
    private bool _active;

    private void Update()
    {
        if (!_active)
            return;

        if (AppController.Instance.ArLayer.PlacementPhase)
        {
            // The New filter returns only planes first detected this frame, so a plane gets its
            // visualizer from this loop once rather than every frame.
            Session.GetTrackables(m_NewPlanes, TrackableQueryFilter.New);
            for (int i = 0; i < m_NewPlanes.Count; i++)
            {
                GameObject planeObject = Instantiate(_detectionPlanePrefabAndroid, Vector3.zero, Quaternion.identity,
                    transform);
                planeObject.GetComponent<DetectedPlaneVisualizer>().Initialize(m_NewPlanes[i]);
            }
        }
    }

    public void StartPlaneTracking()
    {
        Session.GetTrackables(m_NewPlanes, TrackableQueryFilter.All);
        for (int i = 0; i < m_NewPlanes.Count; i++)
        {
            GameObject planeObject = Instantiate(_detectionPlanePrefabAndroid, Vector3.zero, Quaternion.identity,
                transform);
            planeObject.GetComponent<DetectedPlaneVisualizer>().Initialize(m_NewPlanes[i]);
        }

        // Planes already present are visualized before this check, so they are shown even in
        // sessions that never enable polling.
        if (ARSessionHandler.CurrentSession != ARSessionType.ARSession)
            return;
        _active = true;

    }

    public void StopPlaneTracking()
    {
        if (!_active)
            return;
        _active = false;
        m_NewPlanes.Clear();
        for (int i = 0; i < _detectedPlanes.Count; i++)
            Destroy(_detectedPlanes[i].gameObject);
        _detectedPlanes.Clear();
    }

    public void PlaneSpawned(ARPlane plane)
    {
        // Repeat reports of the same plane are ignored, so Setup on its ARDetectionParticle runs
        // once per plane.
        if (!_detectedPlanes.Contains(plane))
        {
            _detectedPlanes.Add(plane);
            plane.gameObject.GetComponent<ARDetectionParticle>().Setup();
        }
    }
}
