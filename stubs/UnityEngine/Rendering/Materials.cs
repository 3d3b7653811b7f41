// Stand-in for Unity's Material and Shader: named shaders, property ids, per-material and global property values, keywords.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		private static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
		private static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
		internal static readonly Dictionary<int, object> s_Globals = new Dictionary<int, object>();

		static Shader() { Engine.s_Reset += () => s_Globals.Clear(); }

		private Shader(string name) { m_Name = name; }

		// Every shader name resolves: the stand-in has all the game's shaders.
		public static Shader Find(string name)
		{
			if (name == null) return null;
			if (!s_Shaders.TryGetValue(name, out Shader s) || !s) s_Shaders[name] = s = new Shader(name);
			return s;
		}

		public static int PropertyToID(string name)
		{
			if (!s_Ids.TryGetValue(name, out int id)) s_Ids[name] = id = s_Ids.Count + 1;
			return id;
		}

		internal static T Get<T>(Dictionary<int, object> values, int id, T fallback)
		{
			return values.TryGetValue(id, out object v) && v is T t ? t : fallback;
		}

		public static void SetGlobalFloat(string name, float value) { SetGlobalFloat(PropertyToID(name), value); }
		public static void SetGlobalFloat(int nameID, float value) { s_Globals[nameID] = value; }
		public static void SetGlobalColor(string name, Color value) { SetGlobalColor(PropertyToID(name), value); }
		public static void SetGlobalColor(int nameID, Color value) { s_Globals[nameID] = value; }
		public static float GetGlobalFloat(string name) { return Get(s_Globals, PropertyToID(name), 0f); }
		public static Color GetGlobalColor(string name) { return Get(s_Globals, PropertyToID(name), default(Color)); }
	}

	public class Material : Object
	{
		// Floats are stored as float, colors and vectors as Color, textures as Texture, offsets/scales as Vector2 under "<name>_ST…" ids.
		private readonly Dictionary<int, object> m_Values = new Dictionary<int, object>();
		private readonly HashSet<string> m_Keywords = new HashSet<string>();
		private readonly HashSet<string> m_DisabledPasses = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
		private Shader m_Shader;
		private int m_RenderQueue = -1;
		// The renderer this material was instanced for by Renderer.material(s), if any.
		internal Renderer m_Owner;

		public Material(Shader shader)
		{
			m_Shader = shader;
			m_Name = "";
			// A new material starts with only _Color set, to white, and every other property reads
			// as 0 or a clear colour until set, unlike Unity, where a new material takes its
			// shader's default property values.
			m_Values[Shader.PropertyToID("_Color")] = Color.white;
		}

		public Material(Material source)
		{
			m_Name = source.m_Name;
			CopyPropertiesFromMaterial(source);
		}

		public Shader shader { get { return m_Shader; } set { m_Shader = value; } }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

		public float GetFloat(string name) { return GetFloat(Shader.PropertyToID(name)); }
		public float GetFloat(int nameID) { return Shader.Get(m_Values, nameID, 0f); }
		public void SetFloat(string name, float value) { SetFloat(Shader.PropertyToID(name), value); }
		public void SetFloat(int nameID, float value) { m_Values[nameID] = value; }
		public Color GetColor(string name) { return GetColor(Shader.PropertyToID(name)); }
		public Color GetColor(int nameID) { return Shader.Get(m_Values, nameID, default(Color)); }
		public void SetColor(string name, Color value) { SetColor(Shader.PropertyToID(name), value); }
		public void SetColor(int nameID, Color value) { m_Values[nameID] = value; }
		public Vector2 GetTextureOffset(string name) { return Shader.Get(m_Values, Shader.PropertyToID(name + "_ST.offset"), Vector2.zero); }
		public void SetTextureOffset(string name, Vector2 value) { m_Values[Shader.PropertyToID(name + "_ST.offset")] = value; }

		public void SetShaderPassEnabled(string passName, bool enabled)
		{
			if (enabled) m_DisabledPasses.Remove(passName);
			else m_DisabledPasses.Add(passName);
		}

		public bool GetShaderPassEnabled(string passName) { return !m_DisabledPasses.Contains(passName); }

		public void CopyPropertiesFromMaterial(Material mat)
		{
			m_Shader = mat.m_Shader;
			m_RenderQueue = mat.m_RenderQueue;
			m_Values.Clear();
			foreach (KeyValuePair<int, object> p in mat.m_Values) m_Values[p.Key] = p.Value;
			m_Keywords.Clear();
			m_Keywords.UnionWith(mat.m_Keywords);
			m_DisabledPasses.Clear();
			m_DisabledPasses.UnionWith(mat.m_DisabledPasses);
		}
	}
}
