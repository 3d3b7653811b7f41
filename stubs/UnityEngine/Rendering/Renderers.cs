// Stand-in for Unity's Renderer family (Mesh, SkinnedMesh, Sprite, Line, Trail renderers, SpriteMask), MeshFilter and Mesh: they hold their properties; bounds are real.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Renderer : Component
	{
		private bool m_Enabled = true;
		private Material[] m_Materials = new Material[0];

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { SetFirst(value); }
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])m_Materials.Clone(); }
			set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
		}

		// Reading material(s) gives this renderer its own copies of the materials it shares, once, as Unity does.
		public Material material
		{
			get { return m_Materials.Length > 0 ? Instance(0) : null; }
			set { SetFirst(value); }
		}

		public Material[] materials
		{
			get
			{
				for (int i = 0; i < m_Materials.Length; i++) Instance(i);
				return (Material[])m_Materials.Clone();
			}
			set { sharedMaterials = value; }
		}

		private void SetFirst(Material value)
		{
			if (m_Materials.Length == 0) m_Materials = new Material[1];
			m_Materials[0] = value;
		}

		private Material Instance(int i)
		{
			Material m = m_Materials[i];
			if (m == null || m.m_Owner == this) return m;
			Material copy = new Material(m);
			copy.name = m.name + " (Instance)";
			copy.m_Owner = this;
			return m_Materials[i] = copy;
		}

		// The world-space box around the local bounds.
		public Bounds bounds
		{
			get
			{
				Bounds local = LocalBounds();
				Matrix4x4 m = transform.localToWorldMatrix;
				Vector3 min = local.min, max = local.max;
				Bounds world = new Bounds(m.MultiplyPoint3x4(min), Vector3.zero);
				for (int i = 1; i < 8; i++)
				{
					world.Encapsulate(m.MultiplyPoint3x4(new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z)));
				}
				return world;
			}
		}

		// Local bounds: the MeshFilter's mesh, or a unit box.
		internal virtual Bounds LocalBounds()
		{
			MeshFilter filter = GetComponent<MeshFilter>();
			if (filter != null && filter.sharedMesh != null) return filter.sharedMesh.bounds;
			return new Bounds(Vector3.zero, Vector3.one);
		}
	}

	public class MeshRenderer : Renderer { }

	/// <summary>
	/// With no body of its own, this renderer gets its bounds from a MeshFilter or the unit box,
	/// unlike Unity, where a skinned renderer's bounds follow its own mesh and bones.
	/// </summary>
	public class SkinnedMeshRenderer : Renderer { }

	public sealed class SpriteRenderer : Renderer
	{
		private Sprite m_Sprite;
		private Vector2 m_Size = Vector2.one;

		// Setting a sprite sizes the renderer to it, as Unity does in its simple draw mode.
		public Sprite sprite
		{
			get { return m_Sprite; }
			set
			{
				m_Sprite = value;
				if (value != null) m_Size = value.bounds.size;
			}
		}

		public Vector2 size { get { return m_Size; } set { m_Size = value; } }

		internal override Bounds LocalBounds()
		{
			if (m_Sprite == null) return new Bounds(Vector3.zero, Vector3.zero);
			return new Bounds(m_Sprite.bounds.center, new Vector3(m_Size.x, m_Size.y, 0f));
		}
	}

	public sealed class SpriteMask : Renderer
	{
		private Sprite m_Sprite;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }

		internal override Bounds LocalBounds() { return m_Sprite != null ? m_Sprite.bounds : new Bounds(Vector3.zero, Vector3.zero); }
	}

	public sealed class LineRenderer : Renderer
	{
		private Vector3[] m_Positions = { Vector3.zero, Vector3.forward };
		private float m_StartWidth = 1f, m_EndWidth = 1f;
		private bool m_UseWorldSpace = true;

		public float startWidth { get { return m_StartWidth; } set { m_StartWidth = value; } }
		public float endWidth { get { return m_EndWidth; } set { m_EndWidth = value; } }

		public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }

		/// <summary>
		/// The box covers only the points, not the line's width, unlike Unity, whose line bounds
		/// include the width. Only the two starting positions exist, so SetPosition with an index
		/// above 1 throws.
		/// </summary>
		internal override Bounds LocalBounds()
		{
			if (m_Positions.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
			IEnumerable<Vector3> points = m_UseWorldSpace ? m_Positions.Select(p => transform.InverseTransformPoint(p)) : m_Positions;
			Bounds b = new Bounds(points.First(), Vector3.zero);
			foreach (Vector3 p in points) b.Encapsulate(p);
			return b;
		}
	}

	/// <summary>
	/// Nothing of the trail is kept, so its bounds are the unit box or the MeshFilter's mesh around
	/// the object, unlike Unity, where they cover the trail's points.
	/// </summary>
	public sealed class TrailRenderer : Renderer { }

	public sealed class MeshFilter : Component
	{
		private Mesh m_Mesh;

		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }

		// Reading mesh gives this filter its own copy of a shared mesh, once, as Unity does.
		public Mesh mesh
		{
			get
			{
				if (m_Mesh != null && m_Mesh.m_Owner != this)
				{
					m_Mesh = m_Mesh.Copy();
					m_Mesh.m_Owner = this;
				}
				return m_Mesh;
			}
			set
			{
				m_Mesh = value;
				if (value != null) value.m_Owner = this;
			}
		}
	}

	public sealed class Mesh : Object
	{
		private Vector3[] m_Vertices = new Vector3[0];
		private Vector3[] m_Normals = new Vector3[0];
		private Vector2[] m_UV = new Vector2[0];
		private List<int[]> m_SubMeshes = new List<int[]> { new int[0] };
		private Bounds m_Bounds;
		internal MeshFilter m_Owner;

		public Mesh() { }

		internal Mesh Copy()
		{
			Mesh m = new Mesh { m_Vertices = (Vector3[])m_Vertices.Clone(), m_Normals = (Vector3[])m_Normals.Clone(), m_UV = (Vector2[])m_UV.Clone(), m_Bounds = m_Bounds };
			m.m_SubMeshes = m_SubMeshes.Select(t => (int[])t.Clone()).ToList();
			m.name = name + " Instance";
			return m;
		}

		public int vertexCount { get { return m_Vertices.Length; } }
		public Bounds bounds { get { return m_Bounds; } set { m_Bounds = value; } }

		public Vector3[] vertices
		{
			get { return (Vector3[])m_Vertices.Clone(); }
			set { m_Vertices = (Vector3[])value.Clone(); }
		}

		public int[] triangles
		{
			get { return m_SubMeshes.SelectMany(t => t).ToArray(); }
			set { m_SubMeshes = new List<int[]> { Checked(value) }; RecalculateBounds(); }
		}

		public void SetVertices(List<Vector3> inVertices) { vertices = inVertices.ToArray(); }

		public void SetUVs(int channel, List<Vector2> uvs)
		{
			// Only channel 0 is stored and every other channel is dropped without error, unlike
			// Unity, which keeps up to eight uv channels.
			if (channel == 0) m_UV = uvs.ToArray();
		}

		public void SetTriangles(List<int> triangles, int submesh) { SetTriangles(triangles.ToArray(), submesh); }

		public void SetTriangles(int[] triangles, int submesh)
		{
			while (m_SubMeshes.Count <= submesh) m_SubMeshes.Add(new int[0]);
			m_SubMeshes[submesh] = Checked(triangles);
			RecalculateBounds();
		}

		private int[] Checked(int[] tris)
		{
			if (tris.Length % 3 != 0) throw new ArgumentException("Failed setting triangles. The number of supplied triangle indices must be a multiple of 3.");
			if (tris.Any(i => i < 0 || i >= m_Vertices.Length)) throw new ArgumentException("Failed setting triangles. Some indices are referencing out of bounds vertices.");
			return (int[])tris.Clone();
		}

		public void Clear()
		{
			m_Vertices = new Vector3[0];
			m_Normals = new Vector3[0];
			m_UV = new Vector2[0];
			m_SubMeshes = new List<int[]> { new int[0] };
			m_Bounds = default(Bounds);
		}

		public void RecalculateBounds()
		{
			if (m_Vertices.Length == 0) { m_Bounds = default(Bounds); return; }
			Bounds b = new Bounds(m_Vertices[0], Vector3.zero);
			foreach (Vector3 v in m_Vertices) b.Encapsulate(v);
			m_Bounds = b;
		}
	}
}
