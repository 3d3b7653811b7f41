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
		public static void SetGlobalInt(string name, int value) { SetGlobalFloat(name, value); }
		public static void SetGlobalColor(string name, Color value) { SetGlobalColor(PropertyToID(name), value); }
		public static void SetGlobalColor(int nameID, Color value) { s_Globals[nameID] = value; }
		public static void SetGlobalVector(string name, Vector4 value) { SetGlobalColor(name, value); }
		public static void SetGlobalTexture(string name, Texture value) { s_Globals[PropertyToID(name)] = value; }
		public static float GetGlobalFloat(string name) { return Get(s_Globals, PropertyToID(name), 0f); }
		public static int GetGlobalInt(string name) { return (int)GetGlobalFloat(name); }
		public static Color GetGlobalColor(string name) { return Get(s_Globals, PropertyToID(name), default(Color)); }
		public static Vector4 GetGlobalVector(string name) { return GetGlobalColor(name); }
		public static Texture GetGlobalTexture(string name) { return Get<Texture>(s_Globals, PropertyToID(name), null); }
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
			m_Values[Shader.PropertyToID("_Color")] = Color.white;
		}

		public Material(Material source)
		{
			m_Name = source.m_Name;
			CopyPropertiesFromMaterial(source);
		}

		public Shader shader { get { return m_Shader; } set { m_Shader = value; } }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }
		public int renderQueue { get { return m_RenderQueue < 0 ? 2000 : m_RenderQueue; } set { m_RenderQueue = value; } }
		public string[] shaderKeywords { get { return new List<string>(m_Keywords).ToArray(); } set { m_Keywords.Clear(); foreach (string k in value) m_Keywords.Add(k); } }

		public bool HasProperty(string name) { return HasProperty(Shader.PropertyToID(name)); }
		public bool HasProperty(int nameID) { return m_Values.ContainsKey(nameID); }

		public float GetFloat(string name) { return GetFloat(Shader.PropertyToID(name)); }
		public float GetFloat(int nameID) { return Shader.Get(m_Values, nameID, 0f); }
		public void SetFloat(string name, float value) { SetFloat(Shader.PropertyToID(name), value); }
		public void SetFloat(int nameID, float value) { m_Values[nameID] = value; }
		public int GetInt(string name) { return (int)GetFloat(name); }
		public void SetInt(string name, int value) { SetFloat(name, value); }
		public Color GetColor(string name) { return GetColor(Shader.PropertyToID(name)); }
		public Color GetColor(int nameID) { return Shader.Get(m_Values, nameID, default(Color)); }
		public void SetColor(string name, Color value) { SetColor(Shader.PropertyToID(name), value); }
		public void SetColor(int nameID, Color value) { m_Values[nameID] = value; }
		public Vector4 GetVector(string name) { return GetColor(name); }
		public void SetVector(string name, Vector4 value) { SetColor(name, value); }
		public Texture GetTexture(string name) { return GetTexture(Shader.PropertyToID(name)); }
		public Texture GetTexture(int nameID) { return Shader.Get<Texture>(m_Values, nameID, null); }
		public void SetTexture(string name, Texture value) { SetTexture(Shader.PropertyToID(name), value); }
		public void SetTexture(int nameID, Texture value) { m_Values[nameID] = value; }
		public Vector2 GetTextureOffset(string name) { return Shader.Get(m_Values, Shader.PropertyToID(name + "_ST.offset"), Vector2.zero); }
		public void SetTextureOffset(string name, Vector2 value) { m_Values[Shader.PropertyToID(name + "_ST.offset")] = value; }
		public Vector2 GetTextureScale(string name) { return Shader.Get(m_Values, Shader.PropertyToID(name + "_ST.scale"), Vector2.one); }
		public void SetTextureScale(string name, Vector2 value) { m_Values[Shader.PropertyToID(name + "_ST.scale")] = value; }

		public void EnableKeyword(string keyword) { m_Keywords.Add(keyword); }
		public void DisableKeyword(string keyword) { m_Keywords.Remove(keyword); }
		public bool IsKeywordEnabled(string keyword) { return m_Keywords.Contains(keyword); }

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
