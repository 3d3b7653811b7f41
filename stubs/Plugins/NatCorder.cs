// Stand-in for NatCorder (NatCorderU.Core): Replay counts the frames of game time it records and, when stopped, writes a placeholder video file under a name of its own and reports its path on a later frame.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace NatCorderU.Core
{
	public struct Configuration
	{
		public readonly int width, height, framerate, bitrate, keyframeInterval;

		public Configuration(int width, int height, int framerate = 30, int bitrate = (int)(11.4f * 1280 * 720), int keyframeInterval = 3)
		{
			this.width = width;
			this.height = height;
			this.framerate = framerate;
			this.bitrate = bitrate;
			this.keyframeInterval = keyframeInterval;
		}
	}

	public static class Replay
	{
		private static Camera s_Camera;
		private static Configuration s_Configuration;
		private static Action<string> s_Callback;
		private static bool s_Audio;
		private static int s_Frames;
		private static float s_Duration;
		private static readonly List<KeyValuePair<int, Action>> s_Pending = new List<KeyValuePair<int, Action>>();

		public static bool IsRecording { get; private set; }

		static Replay()
		{
			Engine.s_ModuleUpdate += OnFrame;
			Engine.s_Reset += () =>
			{
				IsRecording = false;
				s_Camera = null;
				s_Callback = null;
				s_Pending.Clear();
			};
		}

		public static void StartRecording(Camera camera, Configuration configuration, Action<string> recordingCallback, AudioListener audioListener = null)
		{
			if (IsRecording)
			{
				Debug.LogError("NatCorder Error: Cannot start recording because a recording is already in progress");
				return;
			}
			if (camera == null)
			{
				Debug.LogError("NatCorder Error: Cannot record from a null camera");
				return;
			}
			s_Camera = camera;
			s_Configuration = configuration;
			s_Callback = recordingCallback;
			s_Audio = audioListener != null;
			s_Frames = 0;
			s_Duration = 0f;
			IsRecording = true;
		}

		public static void StopRecording()
		{
			if (!IsRecording) return;
			IsRecording = false;
			Directory.CreateDirectory(Application.persistentDataPath);
			string path = Path.Combine(Application.persistentDataPath, "recording_" + Guid.NewGuid().ToString("N") + ".mp4");
			// The stub writes a short text file that only has an .mp4 name; NatCorder encodes the
			// camera's frames, and audio when a listener is given, into a real video at this path.
			File.WriteAllText(path, "stand-in video\ncamera=" + s_Camera.name + "\nwidth=" + s_Configuration.width + "\nheight=" + s_Configuration.height
				+ "\nframerate=" + s_Configuration.framerate + "\nbitrate=" + s_Configuration.bitrate + "\nkeyframeInterval=" + s_Configuration.keyframeInterval
				+ "\nframes=" + s_Frames + "\nduration=" + s_Duration.ToString(System.Globalization.CultureInfo.InvariantCulture) + "\naudio=" + s_Audio + "\n");
			Action<string> callback = s_Callback;
			s_Camera = null;
			s_Callback = null;
			if (callback != null) s_Pending.Add(new KeyValuePair<int, Action>(Time.frameCount, () => callback(path)));
		}

		private static void OnFrame(float deltaTime)
		{
			if (IsRecording)
			{
				s_Frames++;
				s_Duration += deltaTime;
			}
			foreach (KeyValuePair<int, Action> p in s_Pending.ToArray())
			{
				if (p.Key >= Time.frameCount) continue;
				s_Pending.Remove(p);
				try { p.Value(); }
				catch (Exception e) { Debug.LogException(e); }
			}
		}
	}
}
