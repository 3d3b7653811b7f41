// Stand-in for Unity's Collider, BoxCollider, SphereCollider and MeshCollider: their shapes in world space and the ray and point tests the queries use.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		// Every collider made, in order, for the queries to go through (instead of every object).
		internal static readonly List<Collider> s_All = new List<Collider>();

		private bool m_Enabled = true;
		private bool m_IsTrigger;

		static Collider() { Engine.s_Reset += () => s_All.Clear(); }

		public Collider() { s_All.Add(this); }

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }

		// In the physics scene: enabled, on an active object of a scene.
		internal bool Live { get { return m_Enabled && !m_Destroyed && gameObject != null && gameObject.activeInHierarchy && !gameObject.IsRootAsset; } }

		// The world axis-aligned box around the shape; empty when the collider is disabled or inactive.
		public Bounds bounds { get { return Live ? ShapeBounds() : new Bounds(Vector3.zero, Vector3.zero); } }

		// The point itself when it is inside the shape.
		public Vector3 ClosestPoint(Vector3 position) { return ClosestPointOnShape(position); }

		// Casts against this collider only.
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default(RaycastHit);
			return Live && ray.direction != Vector3.zero && Cast(ray.origin, ray.direction, maxDistance, out hitInfo);
		}

		// A ray that starts inside the shape does not hit it, as in Unity.
		internal bool Cast(Vector3 origin, Vector3 unitDirection, float maxDistance, out RaycastHit hit)
		{
			hit = default(RaycastHit);
			if (!RayShape(origin, unitDirection, out float t, out Vector3 normal, out Vector2 uv) || t > maxDistance) return false;
			hit.m_Point = origin + unitDirection * t;
			hit.m_Normal = normal;
			hit.m_Distance = t;
			hit.m_Collider = this;
			hit.m_UV = uv;
			return true;
		}

		internal virtual bool RayShape(Vector3 o, Vector3 d, out float t, out Vector3 normal, out Vector2 uv)
		{
			t = 0f; normal = Vector3.zero; uv = Vector2.zero;
			return false;
		}

		internal virtual Vector3 ClosestPointOnShape(Vector3 p) { return transform.position; }
		internal virtual Bounds ShapeBounds() { return new Bounds(transform.position, Vector3.zero); }

		internal static Vector3 Abs(Vector3 v) { return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z)); }
	}

	public class BoxCollider : Collider
	{
		private Vector3 m_Size = Vector3.one;

		public Vector3 size { get { return m_Size; } set { m_Size = value; } }

		// The box around the transform's position, with its rotation and scale.
		internal Obb Shape { get { return new Obb(transform.position, transform.rotation, Abs(Vector3.Scale(m_Size, transform.lossyScale)) * 0.5f); } }

		internal override bool RayShape(Vector3 o, Vector3 d, out float t, out Vector3 normal, out Vector2 uv)
		{
			uv = Vector2.zero;
			return Shape.Ray(o, d, out t, out normal, out Vector3 local);
		}

		internal override Vector3 ClosestPointOnShape(Vector3 p) { return Shape.ClosestPoint(p); }
		internal override Bounds ShapeBounds() { return Shape.Bounds; }
	}

	public class SphereCollider : Collider
	{
		private float m_Radius = 0.5f;

		public float radius { get { return m_Radius; } set { m_Radius = value; } }

		// The radius scales with the largest scale axis.
		private float WorldRadius
		{
			get
			{
				Vector3 s = Abs(transform.lossyScale);
				return Mathf.Abs(m_Radius) * Mathf.Max(s.x, Mathf.Max(s.y, s.z));
			}
		}

		internal override bool RayShape(Vector3 o, Vector3 d, out float t, out Vector3 normal, out Vector2 uv)
		{
			uv = Vector2.zero;
			Vector3 c = transform.position;
			float r = WorldRadius;
			bool hit = Geometry.RaySphere(o, d, c, r, out t);
			normal = hit ? (o + d * t - c).normalized : Vector3.zero;
			return hit;
		}

		internal override Vector3 ClosestPointOnShape(Vector3 p) { return Geometry.ClosestOnBall(p, transform.position, WorldRadius); }

		internal override Bounds ShapeBounds()
		{
			float r = WorldRadius;
			return new Bounds(transform.position, new Vector3(r, r, r) * 2f);
		}
	}

	// Queries use the box of the mesh's bounds, turned and scaled with the transform. A hit's
	// textureCoord is where it lies on the hit face of that box, from 0 to 1 along the face's two
	// other local axes (x then y then z), as the uv of a flat mesh such as a plane runs.
	public class MeshCollider : Collider
	{
		private Mesh m_SharedMesh;

		public Mesh sharedMesh { get { return m_SharedMesh; } set { m_SharedMesh = value; } }

		private Obb Shape
		{
			get
			{
				Bounds b = m_SharedMesh.bounds;
				return new Obb(transform.TransformPoint(b.center), transform.rotation, Abs(Vector3.Scale(b.size, transform.lossyScale)) * 0.5f);
			}
		}

		internal override bool RayShape(Vector3 o, Vector3 d, out float t, out Vector3 normal, out Vector2 uv)
		{
			uv = Vector2.zero;
			if (m_SharedMesh == null) { t = 0f; normal = Vector3.zero; return false; }
			Obb box = Shape;
			if (!box.Ray(o, d, out t, out normal, out Vector3 local)) return false;
			Vector3 n = Quaternion.Inverse(box.Rotation) * normal;
			int face = Mathf.Abs(n.x) > 0.5f ? 0 : Mathf.Abs(n.y) > 0.5f ? 1 : 2;
			int u = face == 0 ? 1 : 0, v = face == 2 ? 1 : 2;
			uv = new Vector2(Fraction(local[u], box.Half[u]), Fraction(local[v], box.Half[v]));
			return true;
		}

		private static float Fraction(float x, float half) { return half > 0f ? Mathf.Clamp01((x + half) / (2f * half)) : 0.5f; }

		internal override Vector3 ClosestPointOnShape(Vector3 p) { return m_SharedMesh == null ? p + Vector3.one * float.PositiveInfinity : Shape.ClosestPoint(p); }
		internal override Bounds ShapeBounds() { return m_SharedMesh == null ? new Bounds(transform.position, Vector3.zero) : Shape.Bounds; }
	}

	// An oriented box: center, rotation and half extents, all in world units.
	internal struct Obb
	{
		public Vector3 Center, Half;
		public Quaternion Rotation;

		public Obb(Vector3 center, Quaternion rotation, Vector3 half) { Center = center; Rotation = rotation; Half = half; }

		public Vector3 Axis(int i)
		{
			Vector3 unit = Vector3.zero;
			unit[i] = 1f;
			return Rotation * unit;
		}

		public Vector3 ToLocal(Vector3 p) { return Quaternion.Inverse(Rotation) * (p - Center); }

		public Vector3 ClosestPoint(Vector3 p)
		{
			Vector3 l = ToLocal(p);
			for (int i = 0; i < 3; i++) l[i] = Mathf.Clamp(l[i], -Half[i], Half[i]);
			return Center + Rotation * l;
		}

		public Bounds Bounds
		{
			get
			{
				Vector3 e = Vector3.zero;
				for (int i = 0; i < 3; i++) e += Collider.Abs(Axis(i)) * Half[i];
				return new Bounds(Center, e * 2f);
			}
		}

		// Slab test in the box's frame; local is the hit point there. No hit from inside.
		public bool Ray(Vector3 origin, Vector3 direction, out float t, out Vector3 normal, out Vector3 local)
		{
			Quaternion inv = Quaternion.Inverse(Rotation);
			Vector3 o = inv * (origin - Center), d = inv * direction;
			double tMin = double.NegativeInfinity, tMax = double.PositiveInfinity;
			int enterAxis = -1;
			t = 0f; normal = Vector3.zero; local = Vector3.zero;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-9)
				{
					if (o[i] < -Half[i] || o[i] > Half[i]) return false;
					continue;
				}
				double t1 = (-Half[i] - o[i]) / (double)d[i], t2 = (Half[i] - o[i]) / (double)d[i];
				if (t1 > t2) { double s = t1; t1 = t2; t2 = s; }
				if (t1 > tMin) { tMin = t1; enterAxis = i; }
				if (t2 < tMax) tMax = t2;
				if (tMin > tMax) return false;
			}
			if (enterAxis < 0 || tMin < 0.0) return false;
			t = (float)tMin;
			local = o + d * t;
			Vector3 n = Vector3.zero;
			n[enterAxis] = d[enterAxis] > 0f ? -1f : 1f;
			normal = Rotation * n;
			return true;
		}
	}

	internal static class Geometry
	{
		// The point itself inside the ball, else the nearest point of its surface.
		public static Vector3 ClosestOnBall(Vector3 p, Vector3 c, float r)
		{
			Vector3 off = p - c;
			return off.sqrMagnitude <= r * r ? p : c + off.normalized * r;
		}

		public static bool RaySphere(Vector3 o, Vector3 d, Vector3 c, float r, out float t)
		{
			t = 0f;
			Vector3 oc = o - c;
			float b = Vector3.Dot(oc, d), cc = oc.sqrMagnitude - r * r;
			if (cc <= 0f) return false;
			float disc = b * b - cc;
			if (disc < 0f) return false;
			t = -b - Mathf.Sqrt(disc);
			return t >= 0f;
		}
	}
}
