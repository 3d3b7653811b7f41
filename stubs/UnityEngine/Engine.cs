// Stand-in for the Unity player's internals: object registry, activation, messages, the frame loop, coroutines, Destroy and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	internal static class Engine
	{
		internal static readonly List<GameObject> s_GameObjects = new List<GameObject>();
		internal static readonly List<ScriptableObject> s_Assets = new List<ScriptableObject>();
		// Loaded textures, until destroyed: Resources.FindObjectsOfTypeAll lists them, as Unity's does.
		internal static readonly List<Texture> s_Textures = new List<Texture>();
		internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		private static readonly List<KeyValuePair<Object, float>> s_DestroyQueue = new List<KeyValuePair<Object, float>>();
		private static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
		internal static int s_Loading;
		internal static Scene s_LoadingScene;
		private static readonly List<GameObject> s_Pending = new List<GameObject>();
		private static readonly List<ScriptableObject> s_PendingAssets = new List<ScriptableObject>();
		internal static Action<float, float> s_TweenUpdate = DG.Tweening.DOTween.StandInUpdate;
		// Per-frame work of the engine's own components (agents, audio, particles), after Update.
		internal static Action<float> s_ModuleUpdate;
		// Clears a module's static state on StandIn.Reset.
		internal static Action s_Reset = DG.Tweening.DOTween.StandInReset;

		// ---- registry ----

		internal static void Register(GameObject go)
		{
			s_GameObjects.Add(go);
			go.m_Scene = s_Loading > 0 ? s_LoadingScene : SceneManager.GetActiveScene();
			if (s_Loading > 0) s_Pending.Add(go);
		}

		// A new asset wakes at once, or, made during a build, when the build is done.
		internal static void RegisterAsset(ScriptableObject so)
		{
			InitSerialized(so);
			s_Assets.Add(so);
			if (s_Loading > 0) s_PendingAssets.Add(so);
			else WakeAsset(so);
		}

		private static void WakeAsset(ScriptableObject so)
		{
			if (so.m_EnableSent || so.m_Destroyed) return;
			Send(so, "Awake", null);
			so.m_EnableSent = true;
			Send(so, "OnEnable", null);
		}

		internal static IEnumerable<GameObject> SceneObjects()
		{
			return s_GameObjects.Where(g => !g.m_Destroyed && !g.IsRootAsset).ToList();
		}

		internal static IEnumerable<Object> FindObjects(Type type, bool includeInactiveAndAssets)
		{
			if (typeof(ScriptableObject).IsAssignableFrom(type) || type == typeof(Object))
			{
				foreach (ScriptableObject so in s_Assets.ToList()) if (!so.m_Destroyed && type.IsInstanceOfType(so)) yield return so;
			}
			if (includeInactiveAndAssets && (typeof(Texture).IsAssignableFrom(type) || type == typeof(Object)))
			{
				foreach (Texture t in s_Textures.ToList()) if (!t.m_Destroyed && type.IsInstanceOfType(t)) yield return t;
			}
			foreach (GameObject go in s_GameObjects.ToList())
			{
				if (go.m_Destroyed) continue;
				if (!includeInactiveAndAssets && (go.IsRootAsset || !go.activeInHierarchy)) continue;
				if (type.IsInstanceOfType(go)) yield return go;
				foreach (Component c in go.m_Components.ToList()) if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
			}
		}

		internal static IEnumerable<Component> InChildren(GameObject go, Type type, bool includeInactive)
		{
			if (!includeInactive && !go.activeInHierarchy) yield break;
			foreach (Component c in go.m_Components.ToList()) if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
			foreach (Transform child in go.m_Transform.m_Children.ToList())
				foreach (Component c in InChildren(child.gameObject, type, includeInactive)) yield return c;
		}

		internal static IEnumerable<Component> InParent(GameObject go, Type type, bool includeInactive)
		{
			for (Transform t = go.m_Transform; t != null; t = t.m_Parent)
			{
				if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
				foreach (Component c in t.gameObject.m_Components.ToList()) if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
			}
		}

		private static bool Live(GameObject go) { return s_Loading == 0 || !s_Pending.Contains(go.m_Transform.root.gameObject) && !s_Pending.Contains(go); }

		// ---- activation ----

		internal static void OnComponentAdded(Component c)
		{
			GameObject go = c.m_GameObject;
			if (c is MonoBehaviour mb && !go.IsRootAsset && Live(go) && go.activeInHierarchy) Wake(mb);
		}

		private static void Wake(MonoBehaviour mb)
		{
			if (!mb.m_Awoken)
			{
				mb.m_Awoken = true;
				s_Behaviours.Add(mb);
				Send(mb, "Awake", null);
			}
			if (mb.enabled && !mb.m_EnableSent && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
			{
				mb.m_EnableSent = true;
				Send(mb, "OnEnable", null);
			}
		}

		internal static void Activate(GameObject go)
		{
			if (go.IsRootAsset || !Live(go)) return;
			foreach (Component c in go.m_Components.ToList())
			{
				if (!go.activeInHierarchy) return;
				if (c is MonoBehaviour mb && !mb.m_Destroyed) Wake(mb);
			}
			foreach (Transform child in go.m_Transform.m_Children.ToList())
			{
				if (child.gameObject.m_ActiveSelf && go.activeInHierarchy) Activate(child.gameObject);
			}
		}

		internal static void Deactivate(GameObject go)
		{
			foreach (Component c in go.m_Components.ToList())
			{
				if (c is MonoBehaviour mb) Disable(mb);
			}
			foreach (Transform child in go.m_Transform.m_Children.ToList())
			{
				if (child.gameObject.m_ActiveSelf) Deactivate(child.gameObject);
			}
		}

		private static void Disable(MonoBehaviour mb)
		{
			StopCoroutines(mb, c => true);
			if (!mb.m_EnableSent) return;
			mb.m_EnableSent = false;
			Send(mb, "OnDisable", null);
		}

		internal static void OnEnabledChanged(Behaviour b)
		{
			if (!(b is MonoBehaviour mb) || !mb.m_Awoken || mb.m_Destroyed || !mb.m_GameObject.activeInHierarchy) return;
			if (mb.enabled && !mb.m_EnableSent)
			{
				mb.m_EnableSent = true;
				Send(mb, "OnEnable", null);
			}
			else if (!mb.enabled && mb.m_EnableSent)
			{
				mb.m_EnableSent = false;
				Send(mb, "OnDisable", null);
			}
		}

		internal static void OnParentChanged(GameObject go, bool wasActive)
		{
			bool isActive = go.activeInHierarchy;
			if (isActive && !wasActive) Activate(go);
			else if (!isActive && wasActive) Deactivate(go);
		}

		// Runs a builder with callbacks held back, then wakes what it made, as a scene load does.
		internal static void Build(Scene scene, Action build)
		{
			Scene outer = s_LoadingScene;
			s_LoadingScene = scene;
			s_Loading++;
			try
			{
				build();
			}
			finally
			{
				s_Loading--;
				s_LoadingScene = outer;
			}
			if (s_Loading > 0) return;
			List<ScriptableObject> assets = s_PendingAssets.ToList();
			s_PendingAssets.Clear();
			foreach (ScriptableObject so in assets) WakeAsset(so);
			List<GameObject> made = s_Pending.ToList();
			s_Pending.Clear();
			foreach (GameObject go in made)
			{
				if (!go.m_Destroyed && go.activeInHierarchy) Activate(go);
			}
		}

		// ---- messages ----

		internal static MethodInfo FindMethod(Type type, string name)
		{
			if (s_Methods.TryGetValue((type, name), out MethodInfo found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
			{
				MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition)
					.OrderBy(x => x.GetParameters().Length).FirstOrDefault();
				if (m != null) { found = m; break; }
			}
			s_Methods[(type, name)] = found;
			return found;
		}

		internal static object Invoke(object target, string name, object arg)
		{
			MethodInfo m = FindMethod(target.GetType(), name);
			if (m == null) return null;
			try
			{
				return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
		}

		internal static void Send(object target, string name, object arg)
		{
			object result = Invoke(target, name, arg);
			if (result is IEnumerator routine && target is MonoBehaviour mb) StartCoroutine(mb, routine);
		}

		private static bool Runs(MonoBehaviour mb)
		{
			return !mb.m_Destroyed && mb.enabled && mb.m_GameObject.activeInHierarchy;
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (!owner.m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { m_Owner = owner, m_Routine = routine };
			c.m_Stack.Push(routine);
			s_Coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (Coroutine c in s_Coroutines.Where(x => x.m_Owner == owner && which(x)).ToList()) c.m_Done = true;
		}

		private static bool Ready(Coroutine c, bool endOfFrame)
		{
			if (c.m_EndOfFrame != endOfFrame) return false;
			if (c.m_Frame >= Time.frameCount && !endOfFrame) return false;
			if (c.m_WaitCoroutine != null && !c.m_WaitCoroutine.m_Done) return false;
			if (c.m_WaitAsync != null && !c.m_WaitAsync.isDone) return false;
			if (c.m_RealtimeUntil > Time.unscaledTime) return false;
			return c.m_Until <= Time.time;
		}

		private static void Step(Coroutine c)
		{
			c.m_EndOfFrame = false;
			c.m_WaitCoroutine = null;
			c.m_WaitAsync = null;
			c.m_Until = c.m_RealtimeUntil = float.MinValue;
			while (!c.m_Done)
			{
				IEnumerator top = c.m_Stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					c.m_Done = true;
					break;
				}
				if (!moved)
				{
					c.m_Stack.Pop();
					if (c.m_Stack.Count == 0) c.m_Done = true;
					continue;
				}
				object y = top.Current;
				c.m_Frame = Time.frameCount;
				if (y is WaitForSeconds w) c.m_Until = Time.time + w.m_Seconds;
				else if (y is WaitForEndOfFrame) c.m_EndOfFrame = true;
				else if (y is Coroutine other) c.m_WaitCoroutine = other;
				else if (y is AsyncOperation op) c.m_WaitAsync = op;
				else if (y is IEnumerator nested)
				{
					c.m_Stack.Push(nested);
					continue;
				}
				return;
			}
			s_Coroutines.Remove(c);
		}

		private static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in s_Coroutines.ToList())
			{
				if (c.m_Done) { s_Coroutines.Remove(c); continue; }
				if (c.m_Owner.m_Destroyed) { c.m_Done = true; s_Coroutines.Remove(c); continue; }
				if (Ready(c, endOfFrame)) Step(c);
			}
		}

		// ---- Destroy ----

		internal static void ScheduleDestroy(Object obj, float t)
		{
			if (t <= 0f && obj.m_DestroyPending) return;
			obj.m_DestroyPending = true;
			s_DestroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		private static void RunDestroyQueue(bool all)
		{
			foreach (KeyValuePair<Object, float> e in s_DestroyQueue.ToList())
			{
				if (!all && e.Value > Time.time) continue;
				s_DestroyQueue.Remove(e);
				if (e.Key) DestroyNow(e.Key);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed) return;
			if (obj is GameObject go)
			{
				if (go.activeInHierarchy) Deactivate(go);
				DestroyHierarchy(go);
				if (go.m_Transform.m_Parent != null) go.m_Transform.m_Parent.m_Children.Remove(go.m_Transform);
				go.m_Transform.m_Parent = null;
			}
			else if (obj is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			}
			else if (obj is Component c)
			{
				if (c is MonoBehaviour mb)
				{
					Disable(mb);
					if (mb.m_Awoken) Send(mb, "OnDestroy", null);
					s_Behaviours.Remove(mb);
				}
				c.m_Destroyed = true;
				c.m_GameObject.m_Components.Remove(c);
			}
			else if (obj is ScriptableObject so)
			{
				if (so.m_EnableSent) Send(so, "OnDisable", null);
				Send(so, "OnDestroy", null);
				so.m_Destroyed = true;
				s_Assets.Remove(so);
			}
			else
			{
				obj.m_Destroyed = true;
				s_Textures.Remove(obj as Texture);
			}
		}

		private static void DestroyHierarchy(GameObject go)
		{
			foreach (Transform child in go.m_Transform.m_Children.ToList()) DestroyHierarchy(child.gameObject);
			foreach (Component c in go.m_Components.ToList())
			{
				if (c is MonoBehaviour mb)
				{
					StopCoroutines(mb, x => true);
					if (mb.m_Awoken) Send(mb, "OnDestroy", null);
					s_Behaviours.Remove(mb);
				}
				c.m_Destroyed = true;
			}
			go.m_Destroyed = true;
			s_GameObjects.Remove(go);
		}

		// Destroys every object of the loaded scenes (all but DontDestroyOnLoad ones), as a single scene load does.
		internal static void UnloadScenes()
		{
			foreach (GameObject go in s_GameObjects.ToList())
			{
				if (!go.m_Destroyed && go.m_Transform.m_Parent == null && !go.m_DontDestroyOnLoad && !go.m_IsAsset) DestroyNow(go);
			}
		}

		// ---- the frame ----

		internal static void Frame(float dt)
		{
			// Apart from whatever s_ModuleUpdate may do, this frame sends no FixedUpdate, which
			// Unity's player loop runs on a fixed time step before Update.
			Time.Advance(dt);
			SceneManager.RunPending();
			Input.BeginFrame();
			foreach (MonoBehaviour mb in s_Behaviours.ToList())
			{
				if (!mb.m_Started && mb.m_Awoken && Runs(mb))
				{
					mb.m_Started = true;
					Send(mb, "Start", null);
				}
			}
			foreach (MonoBehaviour mb in s_Behaviours.ToList())
			{
				if (mb.m_Started && Runs(mb)) Call(mb, "Update");
			}
			s_ModuleUpdate?.Invoke(Time.deltaTime);
			RunCoroutines(false);
			s_TweenUpdate?.Invoke(Time.deltaTime, Time.unscaledDeltaTime);
			foreach (MonoBehaviour mb in s_Behaviours.ToList())
			{
				if (mb.m_Started && Runs(mb)) Call(mb, "LateUpdate");
			}
			foreach (MonoBehaviour mb in s_Behaviours.ToList())
			{
				// OnGUI is sent once per frame here, while Unity calls it once for each GUI event,
				// often several times a frame.
				if (mb.m_Started && Runs(mb)) Call(mb, "OnGUI");
			}
			RunCoroutines(true);
			RunDestroyQueue(false);
			Input.EndFrame();
		}

		private static void Call(MonoBehaviour mb, string name)
		{
			if (FindMethod(mb.GetType(), name) != null) Invoke(mb, name, null);
		}

		internal static void Quit()
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToList()) if (!mb.m_Destroyed) Send(mb, "OnApplicationQuit", null);
		}

		internal static void Reset()
		{
			RunDestroyQueue(true);
			foreach (GameObject go in s_GameObjects.ToList()) if (!go.m_Destroyed && go.m_Transform.m_Parent == null) DestroyNow(go);
			foreach (ScriptableObject so in s_Assets.ToList()) DestroyNow(so);
			s_GameObjects.Clear();
			s_Assets.Clear();
			s_Textures.Clear();
			s_Behaviours.Clear();
			s_Coroutines.Clear();
			s_DestroyQueue.Clear();
			s_Pending.Clear();
			s_PendingAssets.Clear();
			s_Loading = 0;
			s_Reset?.Invoke();
		}

		// ---- Instantiate ----

		internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is ScriptableObject so)
			{
				ScriptableObject copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
				CopyFields(so, copy, new Dictionary<Object, Object>());
				copy.m_Name = so.m_Name + "(Clone)";
				RegisterAsset(copy);
				return copy;
			}
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject clone = CloneObjects(source, map);
			foreach (KeyValuePair<Object, Object> pair in map.ToList())
			{
				if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
			}
			clone.name = source.name + "(Clone)";
			Transform t = clone.m_Transform;
			if (parent != null)
			{
				t.m_Parent = parent;
				parent.m_Children.Add(t);
				if (worldSpace && !position.HasValue)
				{
					t.position = source.m_Transform.position;
					t.rotation = source.m_Transform.rotation;
				}
			}
			else if (!position.HasValue)
			{
				t.localPosition = source.m_Transform.position;
				t.localRotation = source.m_Transform.rotation;
			}
			if (position.HasValue)
			{
				t.position = position.Value;
				t.rotation = rotation.Value;
			}
			if (s_Loading > 0) s_Pending.Add(clone);
			else if (clone.activeInHierarchy) Activate(clone);
			return map[original];
		}

		private static GameObject CloneObjects(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name, new[] { source.m_Transform.GetType() }, false);
			s_GameObjects.Add(go);
			go.m_Scene = s_Loading > 0 ? s_LoadingScene : SceneManager.GetActiveScene();
			go.m_ActiveSelf = source.m_ActiveSelf;
			go.layer = source.layer;
			go.tag = source.tag;
			map[source] = go;
			map[source.m_Transform] = go.m_Transform;
			foreach (Component c in source.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.m_GameObject = go;
				go.m_Components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.m_Transform.m_Children)
			{
				GameObject childCopy = CloneObjects(child.gameObject, map);
				childCopy.m_Transform.m_Parent = go.m_Transform;
				go.m_Transform.m_Children.Add(childCopy.m_Transform);
			}
			return go;
		}

		private static bool Serialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsLiteral || f.IsNotSerialized) return false;
			if (typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
			if (f.DeclaringType.Assembly == typeof(Engine).Assembly) return !f.IsInitOnly;
			if (f.IsInitOnly) return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), false) || f.IsDefined(typeof(SerializeReference), false);
		}

		private static IEnumerable<FieldInfo> Fields(Type type)
		{
			for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (Serialized(f)) yield return f;
				}
			}
		}

		// Gives serialized fields the values a deserialized object has: "" for strings, empty arrays and lists, and instances of [Serializable] classes.
		internal static void InitSerialized(object obj, int depth = 0)
		{
			if (depth > 7) return;
			foreach (FieldInfo f in Fields(obj.GetType()))
			{
				if (f.DeclaringType.Assembly == typeof(Engine).Assembly || f.GetValue(obj) != null) continue;
				Type t = f.FieldType;
				if (t == typeof(string)) f.SetValue(obj, "");
				else if (t.IsArray) f.SetValue(obj, Array.CreateInstance(t.GetElementType(), 0));
				else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(obj, Activator.CreateInstance(t));
				else if (t.IsClass && !t.IsAbstract && t.IsSerializable && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
					&& t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				{
					object value = Activator.CreateInstance(t, true);
					InitSerialized(value, depth + 1);
					f.SetValue(obj, value);
				}
			}
		}

		internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in Fields(from.GetType()))
			{
				object value = f.GetValue(from);
				if (CopyValue(value, f.FieldType, map, 0, out object copy)) f.SetValue(to, copy);
			}
		}

		private static bool CopyValue(object value, Type declared, Dictionary<Object, Object> map, int depth, out object copy)
		{
			copy = value;
			// A null is copied as null, whereas Unity's serializer gives a clone an empty string,
			// an empty array or list, or a new instance of a serializable class in its place,
			// outside [SerializeReference] fields.
			if (value == null) return true;
			if (value is Object o) { copy = map.TryGetValue(o, out Object m) ? m : o; return true; }
			Type type = value.GetType();
			if (type.IsPrimitive || type.IsEnum || value is string || value is decimal) return true;
			if (value is Delegate) return false;
			if (depth > 10) return false;
			if (type.IsArray)
			{
				Array src = (Array)value;
				Array dst = Array.CreateInstance(type.GetElementType(), src.Length);
				for (int i = 0; i < src.Length; i++) if (CopyValue(src.GetValue(i), type.GetElementType(), map, depth + 1, out object e)) dst.SetValue(e, i);
				copy = dst;
				return true;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList src = (IList)value;
				IList dst = (IList)Activator.CreateInstance(type);
				foreach (object item in src) if (CopyValue(item, type.GetGenericArguments()[0], map, depth + 1, out object e)) dst.Add(e);
				copy = dst;
				return true;
			}
			if (type.IsValueType)
			{
				if (type.Assembly == typeof(Engine).Assembly || !type.IsSerializable) return true;
				object boxed = value;
				foreach (FieldInfo f in Fields(type)) if (CopyValue(f.GetValue(value), f.FieldType, map, depth + 1, out object e)) f.SetValue(boxed, e);
				copy = boxed;
				return true;
			}
			if (!type.IsSerializable && type.Assembly != typeof(Engine).Assembly) return false;
			if (!type.IsSerializable) return false;
			object instance = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(type, true)
				: System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
			foreach (FieldInfo f in Fields(type)) if (CopyValue(f.GetValue(value), f.FieldType, map, depth + 1, out object e)) f.SetValue(instance, e);
			copy = instance;
			return true;
		}
	}
}
