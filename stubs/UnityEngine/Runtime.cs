// Stand-in for Unity's runtime services: Time, Debug, Application, PlayerPrefs, Screen, Input (the first touch also drives the mouse, as Unity does by default), LayerMask, Resources and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }

		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			unscaledTime += dt;
			deltaTime = dt * timeScale;
			time += deltaTime;
		}

		internal static void Reset()
		{
			time = deltaTime = unscaledTime = unscaledDeltaTime = 0f;
			timeScale = 1f;
			frameCount = 0;
		}
	}

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		public static void Log(object message) { Write(LogType.Log, message); }
		public static void Log(object message, Object context) { Write(LogType.Log, message); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
		public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args)); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }
		public static void LogException(Exception exception) { StandIn.Exceptions.Add(exception); Write(LogType.Exception, exception); }

		private static void Write(LogType type, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			StandIn.Logs.Add(type == LogType.Log ? text : type + ": " + text);
			Application.RaiseLog(text, type == LogType.Exception ? message.ToString() : "", type);
			if (StandIn.Quiet) return;
			if (type == LogType.Log) Console.Out.WriteLine(text);
			else Console.Out.WriteLine(type + ": " + text);
		}
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;
		public static bool isEditor { get { return StandIn.IsEditor; } }
		public static bool isPlaying { get { return true; } }
		public static int targetFrameRate { get; set; } = -1;
		public static string persistentDataPath { get { return StandIn.PersistentDataPath; } }

		public static void Quit()
		{
			if (StandIn.IsEditor) return;
			StandIn.QuitRequested = true;
			Engine.Quit();
		}

		internal static void RaiseLog(string condition, string stackTrace, LogType type) { logMessageReceived?.Invoke(condition, stackTrace, type); }
	}

	public static class PlayerPrefs
	{
		private static Dictionary<string, JsonElement> s_Values;

		private static string FilePath { get { return Path.Combine(StandIn.PersistentDataPath, "PlayerPrefs.json"); } }

		private static Dictionary<string, JsonElement> Values
		{
			get
			{
				if (s_Values == null)
				{
					s_Values = File.Exists(FilePath)
						? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
						: new Dictionary<string, JsonElement>();
				}
				return s_Values;
			}
		}

		internal static void Reload() { s_Values = null; }

		private static void Set(string key, object value) { Values[key] = JsonSerializer.SerializeToElement(value); }

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			return Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out int v) ? v : defaultValue;
		}

		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue)
		{
			return Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); }
		public static void DeleteAll() { Values.Clear(); }

		public static void Save()
		{
			Directory.CreateDirectory(StandIn.PersistentDataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
		}
	}

	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }

	public static class Screen
	{
		public static int width { get; internal set; } = 1080;
		public static int height { get; internal set; } = 1920;
		public static float dpi { get; internal set; } = 400f;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 rawPosition { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public class Gyroscope
	{
		public bool enabled { get; set; }
		public Quaternion attitude { get; internal set; } = Quaternion.identity;
		public Vector3 gravity { get; internal set; } = new Vector3(0f, -1f, 0f);
	}

	public static class Input
	{
		internal static Touch[] s_Touches = new Touch[0];
		internal static Touch[] s_NextTouches;
		internal static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>(), s_Down = new HashSet<KeyCode>(), s_Up = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> s_NextDown = new HashSet<KeyCode>(), s_NextUp = new HashSet<KeyCode>();
		private static readonly Gyroscope s_Gyro = new Gyroscope();
		private static bool s_TouchHeld;

		public static Vector3 mousePosition { get; internal set; }
		public static int touchCount { get { return s_Touches.Length; } }
		public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }
		public static Gyroscope gyro { get { return s_Gyro; } }

		public static Touch GetTouch(int index) { return s_Touches[index]; }
		public static bool GetKey(KeyCode key) { return s_Held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return s_Up.Contains(key); }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

		internal static void BeginFrame()
		{
			s_Touches = s_NextTouches ?? new Touch[0];
			s_NextTouches = null;
			s_Down.Clear();
			s_Up.Clear();
			// As Unity's simulateMouseWithTouches (on by default): the first touch moves the mouse and holds button 0 until it ends.
			bool touchHeld = s_Touches.Length > 0 && s_Touches[0].phase < TouchPhase.Ended;
			if (touchHeld != s_TouchHeld) (touchHeld ? s_NextDown : s_NextUp).Add(KeyCode.Mouse0);
			s_TouchHeld = touchHeld;
			if (s_Touches.Length > 0) mousePosition = s_Touches[0].position;
			foreach (KeyCode k in s_NextDown) { s_Down.Add(k); s_Held.Add(k); }
			foreach (KeyCode k in s_NextUp) { s_Up.Add(k); s_Held.Remove(k); }
			s_NextDown.Clear();
			s_NextUp.Clear();
		}

		internal static void EndFrame() { }

		internal static void Reset()
		{
			s_Touches = new Touch[0];
			s_NextTouches = null;
			s_Held.Clear(); s_Down.Clear(); s_Up.Clear(); s_NextDown.Clear(); s_NextUp.Clear();
			mousePosition = Vector3.zero;
			s_TouchHeld = false;
			s_Gyro.attitude = Quaternion.identity;
			s_Gyro.enabled = false;
		}
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow, LeftShift = 304, LeftControl = 306,
		Mouse0 = 323, Mouse1, Mouse2
	}

	[Serializable]
	public struct LayerMask
	{
		[SerializeField] private int m_Mask;

		public int value { get { return m_Mask; } set { m_Mask = value; } }

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }

		internal static readonly string[] s_Names = new string[32];

		static LayerMask() { StandIn.ResetLayers(); }
	}

	public static class Resources
	{
		public static Object[] FindObjectsOfTypeAll(Type type) { return Engine.FindObjects(type, true).ToArray(); }
		public static T[] FindObjectsOfTypeAll<T>() where T : Object { return Engine.FindObjects(typeof(T), true).Cast<T>().ToArray(); }

		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation op = new AsyncOperation();
			op.Finish();
			return op;
		}
	}

	[Serializable]
	public struct Pose
	{
		public Vector3 position;
		public Quaternion rotation;

		public Pose(Vector3 position, Quaternion rotation) { this.position = position; this.rotation = rotation; }
	}

	public static class WWW
	{
		public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s.Replace('+', ' ')); }
	}

	// The Java bridge exists only in the Android player; here, as in a desktop player, using it throws.
	public class AndroidJavaObject
	{
		public AndroidJavaObject(string className, params object[] args) { throw new PlatformNotSupportedException("AndroidJavaObject is only available on Android."); }
		public T Get<T>(string fieldName) { throw new PlatformNotSupportedException(); }
		public T GetStatic<T>(string fieldName) { throw new PlatformNotSupportedException(); }
		public void Call(string methodName, params object[] args) { throw new PlatformNotSupportedException(); }
		public T Call<T>(string methodName, params object[] args) { throw new PlatformNotSupportedException(); }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal bool m_Done, m_EndOfFrame;
		internal int m_Frame;
		internal float m_Until, m_RealtimeUntil;
		internal Coroutine m_WaitCoroutine;
		internal AsyncOperation m_WaitAsync;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		private float m_End = -1f;
		public float waitTime { get; set; }
		public WaitForSecondsRealtime(float time) { waitTime = time; }

		public override bool keepWaiting
		{
			get
			{
				if (m_End < 0f) m_End = Time.unscaledTime + waitTime;
				if (Time.unscaledTime < m_End) return true;
				m_End = -1f;
				return false;
			}
		}
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		private readonly Func<bool> m_Predicate;
		public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
		public override bool keepWaiting { get { return m_Predicate(); } }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; private set; }
		public bool allowSceneActivation { get; set; } = true;
		public event Action<AsyncOperation> completed;

		internal void Finish()
		{
			isDone = true;
			completed?.Invoke(this);
		}
	}
}
