// Stand-in for the NativeGallery plug-in: saving copies the file into a gallery folder (StandIn.GalleryPath/<album>/). It asks no permission: the game asks NativePermissionChecks for photo access.
using System;
using System.IO;
using UnityEngine;

public static class NativeGallery
{
	public delegate void MediaSaveCallback(string error);

	internal static string s_GalleryPath;

	static NativeGallery()
	{
		Engine.s_Reset += () => { s_GalleryPath = null; };
	}

	internal static string GalleryPath { get { return s_GalleryPath ?? Path.Combine(StandIn.PersistentDataPath, "Gallery"); } }

	public static void SaveImageToGallery(string existingMediaPath, string album, string filenameFormatted, MediaSaveCallback callback = null)
	{
		SaveToGallery(existingMediaPath, album, filenameFormatted, callback);
	}

	public static void SaveVideoToGallery(string existingMediaPath, string album, string filenameFormatted, MediaSaveCallback callback = null)
	{
		SaveToGallery(existingMediaPath, album, filenameFormatted, callback);
	}

	private static void SaveToGallery(string existingMediaPath, string album, string filenameFormatted, MediaSaveCallback callback)
	{
		if (string.IsNullOrEmpty(existingMediaPath)) throw new ArgumentException("Parameter 'existingMediaPath' is null or empty!");
		if (string.IsNullOrEmpty(album)) throw new ArgumentException("Parameter 'album' is null or empty!");
		if (string.IsNullOrEmpty(filenameFormatted)) throw new ArgumentException("Parameter 'filenameFormatted' is null or empty!");
		string error = null;
		try
		{
			if (!File.Exists(existingMediaPath)) throw new FileNotFoundException("File not found at " + existingMediaPath);
			string folder = Path.Combine(GalleryPath, album);
			Directory.CreateDirectory(folder);
			string target = Path.Combine(folder, filenameFormatted);
			if (filenameFormatted.Contains("{0}"))
			{
				int n = 0;
				do target = Path.Combine(folder, string.Format(filenameFormatted, ++n));
				while (File.Exists(target));
			}
			File.Copy(existingMediaPath, target, true);
		}
		catch (Exception e)
		{
			error = e.Message;
		}
		if (callback != null) callback(error);
	}
}
