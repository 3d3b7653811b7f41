// The plug-in stand-ins' controls for a host program or a test: audio items, AR planes, the gallery folder and the OS permission answers.
using System.Collections.Generic;
using GoogleARCore;

namespace UnityEngine
{
	public static partial class StandIn
	{
		// ---- audio toolkit ----

		// The ids of the items played, one entry per sub-item clip started, in order.
		public static IReadOnlyList<string> AudioPlayed { get { return AudioController.s_Played; } }

		// Adds an item with one sub-item per clip to the first AudioController of the scene (made if there is none).
		public static AudioItem AddAudioItem(string id, params AudioClip[] clips)
		{
			AudioController controller = Object.FindObjectOfType<AudioController>() ?? new GameObject("AudioController").AddComponent<AudioController>();
			if (controller.AudioCategories == null || controller.AudioCategories.Length == 0) controller.AudioCategories = new[] { new AudioCategory() };
			AudioCategory category = controller.AudioCategories[0];
			AudioItem item = new AudioItem { Name = id, category = category, subItems = new AudioSubItem[clips.Length] };
			for (int i = 0; i < clips.Length; i++) item.subItems[i] = new AudioSubItem { Clip = clips[i] };
			List<AudioItem> items = new List<AudioItem>(category.AudioItems ?? new AudioItem[0]) { item };
			category.AudioItems = items.ToArray();
			return item;
		}

		// ---- ARCore ----

		// A plane the session reports from the next frame on; rotation turns the plane's up (+Y) from the world's.
		public static TrackedPlane AddPlane(Vector3 center, Quaternion rotation, float extentX, float extentZ)
		{
			TrackedPlane plane = new TrackedPlane { m_CenterPose = new Pose(center, rotation), m_ExtentX = extentX, m_ExtentZ = extentZ };
			Session.Add(plane);
			return plane;
		}

		// ---- NativeGallery ----

		// The gallery folder; albums are folders inside it. Default: <persistentDataPath>/Gallery.
		public static string GalleryPath { get { return NativeGallery.GalleryPath; } set { NativeGallery.s_GalleryPath = value; } }

		// ---- NativePermissionChecks ----

		// kind: "Camera", "Microphone" or "Photos". Until set, a kind is NotDetermined.
		public static void SetPermission(string kind, AuthorizationStatus status) { NativePermissionChecks.s_Status[kind] = status; }

		// What the player answers when the OS asks; NotDetermined leaves the dialog open (no callback). Default: Authorized.
		public static AuthorizationStatus PermissionRequestAnswer
		{
			get { return NativePermissionChecks.s_RequestAnswer; }
			set { NativePermissionChecks.s_RequestAnswer = value; }
		}
	}
}
