// Stand-in for the ARCore SDK for Unity (GoogleARCore): a session whose tracked planes the host or a test adds through StandIn, and the example DetectedPlaneVisualizer.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleARCore
{
	public enum TrackingState { Tracking, Paused, Stopped }

	public enum TrackableQueryFilter { All, New, Updated }

	public abstract class Trackable
	{
		// A trackable shows up in the first frame that begins after it was added, and changes count as updates in the next frame.
		internal int m_AddedFrame, m_UpdatedFrame;
		internal TrackingState m_TrackingState = TrackingState.Tracking;

		public TrackingState TrackingState { get { return m_TrackingState; } }
	}

	public class TrackedPlane : Trackable
	{
		internal Pose m_CenterPose;
		internal float m_ExtentX, m_ExtentZ;

		public Pose CenterPose { get { return m_CenterPose; } }
		public float ExtentX { get { return m_ExtentX; } }
		public float ExtentZ { get { return m_ExtentZ; } }
	}

	public static class Session
	{
		internal static readonly List<Trackable> s_Trackables = new List<Trackable>();

		static Session()
		{
			Engine.s_Reset += () => s_Trackables.Clear();
		}

		internal static void Add(Trackable trackable)
		{
			trackable.m_AddedFrame = trackable.m_UpdatedFrame = Time.frameCount;
			s_Trackables.Add(trackable);
		}

		public static void GetTrackables<T>(List<T> trackables, TrackableQueryFilter filter = TrackableQueryFilter.All) where T : Trackable
		{
			trackables.Clear();
			int frame = Time.frameCount;
			foreach (Trackable t in s_Trackables)
			{
				if (!(t is T typed) || t.m_AddedFrame >= frame) continue;
				if (filter == TrackableQueryFilter.New && t.m_AddedFrame != frame - 1) continue;
				if (filter == TrackableQueryFilter.Updated && t.m_UpdatedFrame != frame - 1) continue;
				trackables.Add(typed);
			}
		}
	}
}

namespace GoogleARCore.Examples.Common
{
	// Keeps its plane, follows the plane's centre pose each frame, draws the plane's extents as a mesh on its MeshFilter, and hides its renderer while the plane is not tracked.
	public class DetectedPlaneVisualizer : MonoBehaviour
	{
		[NonSerialized] private TrackedPlane m_DetectedPlane;

		public void Initialize(TrackedPlane plane)
		{
			m_DetectedPlane = plane;
			Update();
		}

		private void Update()
		{
			if (m_DetectedPlane == null) return;
			bool tracking = m_DetectedPlane.TrackingState == TrackingState.Tracking;
			Renderer r = GetComponent<Renderer>();
			if (r) r.enabled = tracking;
			if (!tracking) return;
			transform.position = m_DetectedPlane.CenterPose.position;
			transform.rotation = m_DetectedPlane.CenterPose.rotation;
			MeshFilter filter = GetComponent<MeshFilter>();
			if (filter == null) return;
			if (filter.sharedMesh == null) filter.mesh = new Mesh();
			float x = m_DetectedPlane.ExtentX * 0.5f, z = m_DetectedPlane.ExtentZ * 0.5f;
			filter.sharedMesh.Clear();
			filter.sharedMesh.vertices = new[] { new Vector3(-x, 0f, -z), new Vector3(-x, 0f, z), new Vector3(x, 0f, z), new Vector3(x, 0f, -z) };
			filter.sharedMesh.triangles = new[] { 0, 1, 2, 0, 2, 3 };
		}
	}
}
