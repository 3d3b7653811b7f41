// Stand-in for Unity's AudioClip, AudioSource, AudioListener and Microphone: real sample buffers, clips that play for their length of game time, a microphone that records at its rate as game time passes, silence unless the host or a test feeds it samples.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Sources and microphone devices sit in static lists that the engine's module update ticks
	/// each frame and its reset hook restores; clips hold the sample buffers that both use.
	/// </summary>
	public sealed class AudioClip : Object
	{
		[NonSerialized] internal float[] m_Data = new float[0];
		[NonSerialized] private int m_Samples, m_Channels, m_Frequency;

		private AudioClip() { }

		public int samples { get { return m_Samples; } }
		public int channels { get { return m_Channels; } }
		public int frequency { get { return m_Frequency; } }
		public float length { get { return m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f; } }

		/// <summary>
		/// The stream flag is ignored: the whole buffer is allocated at once.
		/// </summary>
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			if (lengthSamples <= 0) throw new ArgumentException("Length of created clip must be larger than 0");
			if (channels <= 0) throw new ArgumentException("Number of channels in created clip must be greater than 0");
			if (frequency <= 0) throw new ArgumentException("Frequency in created clip must be greater than 0");
			return new AudioClip { m_Name = name, m_Samples = lengthSamples, m_Channels = channels, m_Frequency = frequency, m_Data = new float[lengthSamples * channels] };
		}

		// Reads interleaved samples from the sample frame offsetSamples on, wrapping past the end to the start.
		public bool GetData(float[] data, int offsetSamples)
		{
			if (data == null || m_Data.Length == 0) return false;
			int start = Wrap(offsetSamples * m_Channels);
			for (int i = 0; i < data.Length; i++) data[i] = m_Data[(start + i) % m_Data.Length];
			return true;
		}

		public bool SetData(float[] data, int offsetSamples)
		{
			if (data == null || m_Data.Length == 0) return false;
			int start = Wrap(offsetSamples * m_Channels);
			for (int i = 0; i < data.Length; i++) m_Data[(start + i) % m_Data.Length] = data[i];
			return true;
		}

		private int Wrap(int index) { return ((index % m_Data.Length) + m_Data.Length) % m_Data.Length; }

		// Clips made in code have no asset data to drop; their samples stay.
		public bool UnloadAudioData() { return false; }
	}

	public class AudioSource : Behaviour
	{
		private static readonly List<AudioSource> s_Sources = new List<AudioSource>();

		private AudioClip m_Clip;
		private float m_Volume = 1f;
		private float m_Pitch = 1f;
		private bool m_Loop;
		private bool m_PlayOnAwake = true;
		[NonSerialized] private bool m_Playing, m_Paused, m_WasActive;
		[NonSerialized] private float m_Time;
		[NonSerialized] private List<float> m_OneShots = new List<float>();
		[NonSerialized] internal List<AudioClip> m_Played = new List<AudioClip>();

		static AudioSource()
		{
			Engine.s_ModuleUpdate += Tick;
			Engine.s_Reset += () => s_Sources.Clear();
		}

		public AudioSource() { s_Sources.Add(this); }

		public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
		public float pitch { get { return m_Pitch; } set { m_Pitch = Mathf.Clamp(value, -3f, 3f); } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public bool isPlaying { get { return !m_Paused && (m_Playing || m_OneShots.Count > 0); } }

		private bool CanPlay()
		{
			if (isActiveAndEnabled) return true;
			Debug.LogWarning("Can not play a disabled audio source");
			return false;
		}

		public void Play()
		{
			if (!CanPlay()) return;
			m_WasActive = true;
			if (m_Playing) m_Time = 0f;
			m_Paused = false;
			m_Playing = m_Clip != null;
			if (m_Playing) m_Played.Add(m_Clip);
		}

		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

		/// <summary>
		/// volumeScale is ignored here, where Unity scales the one-shot's loudness by it.
		/// </summary>
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null || !CanPlay()) return;
			m_WasActive = true;
			m_OneShots.Add(clip.length);
			m_Played.Add(clip);
		}

		public void Stop()
		{
			m_Playing = m_Paused = false;
			m_Time = 0f;
			m_OneShots.Clear();
		}

		public void Pause() { if (isPlaying) m_Paused = true; }
		public void UnPause() { m_Paused = false; }

		// Plays on becoming active when playOnAwake; stops on becoming inactive; advances playing clips by pitch-scaled game time.
		private static void Tick(float dt)
		{
			foreach (AudioSource s in s_Sources.ToList())
			{
				if (s.m_Destroyed || s.m_GameObject == null) { s_Sources.Remove(s); continue; }
				if (s.m_GameObject.IsRootAsset) continue;
				bool active = s.isActiveAndEnabled;
				if (active && !s.m_WasActive && s.m_PlayOnAwake && s.m_Clip != null) s.Play();
				if (!active && s.m_WasActive) s.Stop();
				s.m_WasActive = active;
				if (active && !s.m_Paused && !AudioListener.pause) s.Advance(dt);
			}
		}

		private void Advance(float dt)
		{
			float step = dt * Mathf.Abs(m_Pitch);
			for (int i = m_OneShots.Count - 1; i >= 0; i--)
			{
				m_OneShots[i] -= step;
				if (m_OneShots[i] <= 0f) m_OneShots.RemoveAt(i);
			}
			if (!m_Playing) return;
			if (m_Clip == null) { m_Playing = false; m_Time = 0f; return; }
			float length = m_Clip.length;
			m_Time += step;
			if (m_Time < length) return;
			if (m_Loop && length > 0f) m_Time %= length;
			else
			{
				m_Playing = false;
				m_Time = 0f;
			}
		}
	}

	public class AudioListener : Behaviour
	{
		private static float s_Volume = 1f;

		static AudioListener() { Engine.s_Reset += () => { s_Volume = 1f; pause = false; }; }

		public static float volume { get { return s_Volume; } set { s_Volume = value; } }
		public static bool pause { get; set; }
	}

	public static class Microphone
	{
		internal class Device
		{
			public string Name;
			public AudioClip Clip;
			public int Position;
			public bool Loop, Recording;
			public float Due;
			public readonly Queue<float> Fed = new Queue<float>();
		}

		internal const string DefaultDevice = "Built-in Microphone";
		internal static readonly List<Device> s_Devices = new List<Device>();

		static Microphone()
		{
			Engine.s_Reset += () => SetDevices(new[] { DefaultDevice });
			Engine.s_ModuleUpdate += Tick;
			SetDevices(new[] { DefaultDevice });
		}

		internal static void SetDevices(string[] names)
		{
			s_Devices.Clear();
			foreach (string n in names) s_Devices.Add(new Device { Name = n });
		}

		// A null or empty name means the default (first) device.
		internal static Device Find(string deviceName)
		{
			return string.IsNullOrEmpty(deviceName) ? s_Devices.FirstOrDefault() : s_Devices.FirstOrDefault(d => d.Name == deviceName);
		}

		public static string[] devices { get { return s_Devices.Select(d => d.Name).ToArray(); } }

		public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
		{
			Device d = Find(deviceName);
			if (d == null)
			{
				Debug.LogError("Starting Microphone failed. Device \"" + deviceName + "\" not found.");
				return null;
			}
			if (lengthSec <= 0 || frequency <= 0)
			{
				Debug.LogError("Length of recording must be greater than zero seconds");
				return null;
			}
			d.Clip = AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false);
			d.Position = 0;
			d.Due = 0f;
			d.Fed.Clear();
			d.Loop = loop;
			d.Recording = true;
			return d.Clip;
		}

		public static void End(string deviceName)
		{
			Device d = Find(deviceName);
			if (d == null) return;
			d.Recording = false;
			d.Position = 0;
		}

		public static bool IsRecording(string deviceName)
		{
			Device d = Find(deviceName);
			return d != null && d.Recording;
		}

		public static int GetPosition(string deviceName)
		{
			Device d = Find(deviceName);
			return d != null && d.Recording ? d.Position : 0;
		}

		// Every device takes any rate, which Unity reports as 0 for both bounds.
		public static void GetDeviceCaps(string deviceName, out int minFreq, out int maxFreq)
		{
			minFreq = 0;
			maxFreq = 0;
		}

		// Queues samples that a recording device takes in at its rate, ahead of the silence it hears otherwise.
		internal static void Feed(string deviceName, float[] samples)
		{
			Device d = Find(deviceName);
			if (d == null || !d.Recording || samples == null) return;
			foreach (float s in samples) d.Fed.Enqueue(s);
		}

		// Each recording device writes its rate's samples for the frame's game time at the write position, wrapping when looping; a full non-looping clip ends the recording.
		private static void Tick(float dt)
		{
			foreach (Device d in s_Devices)
			{
				if (!d.Recording) continue;
				d.Due += dt * d.Clip.frequency;
				float[] data = d.Clip.m_Data;
				for (; d.Due >= 1f && d.Recording; d.Due--)
				{
					data[d.Position++] = d.Fed.Count > 0 ? d.Fed.Dequeue() : 0f;
					if (d.Position < data.Length) continue;
					if (d.Loop) d.Position = 0;
					else d.Recording = false;
				}
			}
		}
	}
}
