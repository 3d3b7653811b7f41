// Stand-in for Unity's UnityEngine.SceneManagement: scenes are builders registered through StandIn, loaded on the next frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene : IEquatable<Scene>
	{
		internal int m_Handle;
		internal string m_Name;
		internal int m_BuildIndex;

		public string name { get { return m_Name; } }
		public int buildIndex { get { return m_BuildIndex; } }

		public bool IsValid() { return m_Handle != 0 && SceneManager.s_Loaded.Contains(this); }

		public bool Equals(Scene other) { return m_Handle == other.m_Handle; }
		public override bool Equals(object obj) { return obj is Scene s && Equals(s); }
		public override int GetHashCode() { return m_Handle; }
	}

	public static class SceneManager
	{
		internal static readonly List<KeyValuePair<string, Action>> s_Builders = new List<KeyValuePair<string, Action>>();
		internal static readonly List<Scene> s_Loaded = new List<Scene>();
		internal static readonly Scene s_DontDestroyScene = new Scene { m_Handle = -1, m_Name = "DontDestroyOnLoad", m_BuildIndex = -1 };
		private static readonly List<Load> s_Pending = new List<Load>();
		private static Scene s_Active;
		private static int s_NextHandle;

		private class Load
		{
			public int Index;
			public LoadSceneMode Mode;
			public AsyncOperation Operation;
			public int Frame;
		}

		public static event Action<Scene, LoadSceneMode> sceneLoaded;
		public static event Action<Scene> sceneUnloaded;

		public static int sceneCountInBuildSettings { get { return s_Builders.Count; } }

		public static Scene GetActiveScene()
		{
			if (s_Active.m_Handle == 0)
			{
				s_Active = new Scene { m_Handle = ++s_NextHandle, m_Name = "", m_BuildIndex = 0 };
				s_Loaded.Add(s_Active);
			}
			return s_Active;
		}

		public static Scene GetSceneByName(string name) { return s_Loaded.FirstOrDefault(s => s.name == name); }

		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { Queue(IndexOf(sceneName), mode, null); }
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Queue(IndexOf(sceneName), mode, new AsyncOperation()); }

		private static int IndexOf(string sceneName)
		{
			string n = System.IO.Path.GetFileNameWithoutExtension(sceneName ?? "");
			return s_Builders.FindIndex(b => b.Key == sceneName || b.Key == n);
		}

		private static AsyncOperation Queue(int index, LoadSceneMode mode, AsyncOperation op)
		{
			if (index < 0 || index >= s_Builders.Count)
			{
				Debug.LogError("Scene couldn't be loaded because it has not been added to the build settings.");
				return op;
			}
			s_Pending.Add(new Load { Index = index, Mode = mode, Operation = op, Frame = Time.frameCount + (op != null ? 2 : 1) });
			return op;
		}

		// Called by the frame loop at the start of each frame.
		internal static void RunPending()
		{
			foreach (Load load in s_Pending.ToList())
			{
				if (load.Frame > Time.frameCount || (load.Operation != null && !load.Operation.allowSceneActivation)) continue;
				s_Pending.Remove(load);
				LoadNow(load.Index, load.Mode);
				load.Operation?.Finish();
			}
		}

		internal static Scene LoadNow(int index, LoadSceneMode mode)
		{
			KeyValuePair<string, Action> builder = s_Builders[index];
			if (mode == LoadSceneMode.Single)
			{
				Engine.UnloadScenes();
				foreach (Scene old in s_Loaded.ToList()) sceneUnloaded?.Invoke(old);
				s_Loaded.Clear();
			}
			Scene scene = new Scene { m_Handle = ++s_NextHandle, m_Name = builder.Key, m_BuildIndex = index };
			s_Loaded.Add(scene);
			if (mode == LoadSceneMode.Single) s_Active = scene;
			Engine.Build(scene, builder.Value);
			sceneLoaded?.Invoke(scene, mode);
			return scene;
		}

		internal static void Reset()
		{
			s_Builders.Clear();
			s_Loaded.Clear();
			s_Pending.Clear();
			s_Active = default(Scene);
			sceneLoaded = null;
			sceneUnloaded = null;
		}
	}

	public static class SceneUtility
	{
		public static string GetScenePathByBuildIndex(int buildIndex)
		{
			return buildIndex >= 0 && buildIndex < SceneManager.s_Builders.Count ? SceneManager.s_Builders[buildIndex].Key : "";
		}

		public static int GetBuildIndexByScenePath(string scenePath)
		{
			return SceneManager.s_Builders.FindIndex(b => b.Key == scenePath);
		}
	}
}
