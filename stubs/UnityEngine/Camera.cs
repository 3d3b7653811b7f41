// Stand-in for Unity's Camera (a pinhole projection looking down its transform's +Z) and GeometryUtility's frustum tests.
using System;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Camera.main scans the engine's objects for an enabled camera tagged MainCamera, and the
	/// conversions share HalfSizeAt, so the viewport, screen, world and ray mappings agree on
	/// aspect and field of view.
	/// </summary>
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

	public enum TransparencySortMode { Default = 0, Perspective = 1, Orthographic = 2, CustomAxis = 3 }

	public class Camera : Behaviour
	{
		// What Render() does; the rendering stand-in sets it to draw into targetTexture.
		internal static Action<Camera> s_Render;

		private float m_FieldOfView = 60f;
		private float m_NearClipPlane = 0.3f;
		private float m_FarClipPlane = 1000f;
		private bool m_Orthographic;
		private float m_OrthographicSize = 5f;
		private Rect m_Rect = new Rect(0f, 0f, 1f, 1f);
		private Color m_BackgroundColor = new Color(49f / 255f, 77f / 255f, 121f / 255f, 5f / 255f);
		private RenderTexture m_TargetTexture;
		private TransparencySortMode m_TransparencySortMode;
		private float m_Aspect = -1f;

		protected Camera() { }

		public static Camera main
		{
			get { return Engine.FindObjects(typeof(Camera), false).Cast<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); }
		}

		public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
		public float farClipPlane { get { return m_FarClipPlane; } set { m_FarClipPlane = value; } }
		public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
		public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
		public Color backgroundColor { get { return m_BackgroundColor; } set { m_BackgroundColor = value; } }
		public RenderTexture targetTexture { get { return m_TargetTexture; } set { m_TargetTexture = value; } }
		public TransparencySortMode transparencySortMode { get { return m_TransparencySortMode; } set { m_TransparencySortMode = value; } }

		// The normalized viewport rect, as set.
		public Rect rect { get { return m_Rect; } set { m_Rect = value; } }

		// The viewport in pixels of the target (the screen, or targetTexture), clipped to it.
		public Rect pixelRect
		{
			get
			{
				float w = m_TargetTexture != null ? m_TargetTexture.width : Screen.width;
				float h = m_TargetTexture != null ? m_TargetTexture.height : Screen.height;
				float x0 = Mathf.Clamp01(m_Rect.xMin), x1 = Mathf.Clamp01(m_Rect.xMax);
				float y0 = Mathf.Clamp01(m_Rect.yMin), y1 = Mathf.Clamp01(m_Rect.yMax);
				return new Rect(x0 * w, y0 * h, Mathf.Max(0f, x1 - x0) * w, Mathf.Max(0f, y1 - y0) * h);
			}
			set
			{
				float w = m_TargetTexture != null ? m_TargetTexture.width : Screen.width;
				float h = m_TargetTexture != null ? m_TargetTexture.height : Screen.height;
				m_Rect = new Rect(value.x / w, value.y / h, value.width / w, value.height / h);
			}
		}

		// Width over height: the pixel rect's unless set.
		public float aspect
		{
			get
			{
				if (m_Aspect > 0f) return m_Aspect;
				Rect r = pixelRect;
				return r.height > 0f ? r.width / r.height : 1f;
			}
			set { m_Aspect = value; }
		}

		public Matrix4x4 projectionMatrix
		{
			get
			{
				if (!m_Orthographic) return Matrix4x4.Perspective(m_FieldOfView, aspect, m_NearClipPlane, m_FarClipPlane);
				float hw = m_OrthographicSize * aspect;
				return Matrix4x4.Ortho(-hw, hw, -m_OrthographicSize, m_OrthographicSize, m_NearClipPlane, m_FarClipPlane);
			}
		}

		// Camera space as Unity documents it: OpenGL's, looking down -Z, in world units.
		public Matrix4x4 worldToCameraMatrix { get { return Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * LocalToWorld.inverse; } }

		private Matrix4x4 LocalToWorld { get { return Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one); } }

		public void Render() { s_Render?.Invoke(this); }

		// ---- projection: view space here is the camera's own (x right, y up, z forward, world units) ----

		private Vector2 HalfSizeAt(float z)
		{
			float halfH = m_Orthographic ? m_OrthographicSize : z * Mathf.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2(halfH * aspect, halfH);
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			Vector2 half = HalfSizeAt(m_Orthographic ? 1f : v.z);
			return new Vector3(0.5f + 0.5f * v.x / half.x, 0.5f + 0.5f * v.y / half.y, v.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Vector2 half = HalfSizeAt(position.z);
			Vector3 v = new Vector3((position.x * 2f - 1f) * half.x, (position.y * 2f - 1f) * half.y, position.z);
			return transform.position + transform.rotation * v;
		}

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }

		// Starts on the near plane and points away from the camera through the point.
		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, m_NearClipPlane));
			Vector3 far = ViewportToWorldPoint(new Vector3(position.x, position.y, m_NearClipPlane + 1f));
			return new Ray(near, far - near);
		}

		public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
	}

	public static class GeometryUtility
	{
		// Left, right, bottom, top, near, far; normals point into the frustum.
		public static Plane[] CalculateFrustumPlanes(Camera camera)
		{
			return CalculateFrustumPlanes(camera.projectionMatrix * camera.worldToCameraMatrix);
		}

		public static Plane[] CalculateFrustumPlanes(Matrix4x4 worldToProjectionMatrix)
		{
			Plane[] planes = new Plane[6];
			CalculateFrustumPlanes(worldToProjectionMatrix, planes);
			return planes;
		}

		public static void CalculateFrustumPlanes(Matrix4x4 worldToProjectionMatrix, Plane[] planes)
		{
			Matrix4x4 m = worldToProjectionMatrix;
			Vector4 r3 = m.GetRow(3);
			for (int i = 0; i < 6; i++)
			{
				Vector4 row = m.GetRow(i / 2);
				Vector4 p = i % 2 == 0 ? r3 + row : r3 - row;
				Vector3 n = new Vector3(p.x, p.y, p.z);
				float len = n.magnitude;
				planes[i] = new Plane(n / len, p.w / len);
			}
		}

		// True when the box is inside the frustum or crosses it.
		public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
		{
			Vector3 c = bounds.center, e = bounds.extents;
			foreach (Plane p in planes)
			{
				Vector3 n = p.normal;
				float r = e.x * Mathf.Abs(n.x) + e.y * Mathf.Abs(n.y) + e.z * Mathf.Abs(n.z);
				if (Vector3.Dot(n, c) + p.distance + r < 0f) return false;
			}
			return true;
		}
	}
}
