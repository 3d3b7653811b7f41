// The stand-in engine's audio controls for a host or a test: microphone devices and their samples, and the clips an AudioSource was told to play.
using System.Collections.Generic;

namespace UnityEngine
{
	public static partial class StandIn
	{
		// Replaces the microphone devices (after Reset: one, "Built-in Microphone").
		public static void Microphones(params string[] deviceNames) { Microphone.SetDevices(deviceNames ?? new string[0]); }

		// The frequency range GetDeviceCaps reports; 0 and 0 (the default) mean any frequency.
		public static void MicrophoneCaps(string deviceName, int minFreq, int maxFreq)
		{
			Microphone.Device d = Microphone.Find(deviceName);
			if (d == null) return;
			d.MinFreq = minFreq;
			d.MaxFreq = maxFreq;
		}

		// Writes samples into the recording clip of a device at its write position, as the hardware would; null means the default device.
		public static void FeedMicrophone(string deviceName, float[] samples) { Microphone.Feed(deviceName, samples); }

		// Clips started by Play and PlayOneShot on the source, in order.
		public static List<AudioClip> PlayedClips(AudioSource source) { return new List<AudioClip>(source.m_Played); }
	}
}
