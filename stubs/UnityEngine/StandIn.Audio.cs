// The stand-in engine's audio controls for a host or a test: microphone devices and their samples, and the clips an AudioSource was told to play.
using System.Collections.Generic;

namespace UnityEngine
{
	public static partial class StandIn
	{
		// Replaces the microphone devices (after Reset: one, "Built-in Microphone").
		public static void Microphones(params string[] deviceNames) { Microphone.SetDevices(deviceNames ?? new string[0]); }

		// Samples that a recording device hears next: it writes them into its clip at its rate as game time passes, as the hardware would; null means the default device.
		public static void FeedMicrophone(string deviceName, float[] samples) { Microphone.Feed(deviceName, samples); }

		// Clips started by Play and PlayOneShot on the source, in order.
		public static List<AudioClip> PlayedClips(AudioSource source) { return new List<AudioClip>(source.m_Played); }
	}
}
