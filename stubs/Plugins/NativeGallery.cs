// Stand-in for the NativeGallery plug-in: saving copies the file into a gallery folder (StandIn.GalleryPath/<album>/), if the permission answer set through StandIn allows it.
using System;
using System.IO;
using UnityEngine;

public static class NativeGallery
{
	public enum Permission { Denied = 0, Granted = 1, ShouldAsk = 2 }

	public delegate void MediaSaveCallback(string error);

	internal static string s_GalleryPath;
	internal static Permission s_Permission = Permission.Granted;

	static NativeGallery()
	{
		Engine.s_Reset += () => { s_GalleryPath = null; s_Permission = Permission.Granted; };
	}

	internal static string GalleryPath { get { return s_GalleryPath ?? Path.Combine(StandIn.PersistentDataPath, "Gallery"); } }

	public static Permission SaveImageToGallery(string existingMediaPath, string album, string filenameFormatted, MediaSaveCallback callback = null)
	{
		return SaveToGallery(existingMediaPath, album, filenameFormatted, callback);
	}

	public static Permission SaveVideoToGallery(string existingMediaPath, string album, string filenameFormatted, MediaSaveCallback callback = null)
	{
		return SaveToGallery(existingMediaPath, album, filenameFormatted, callback);
	}

	private static Permission SaveToGallery(string existingMediaPath, string album, string filenameFormatted, MediaSaveCallback callback)
	{
		if (string.IsNullOrEmpty(existingMediaPath)) throw new ArgumentException("Parameter 'existingMediaPath' is null or empty!");
		if (string.IsNullOrEmpty(album)) throw new ArgumentException("Parameter 'album' is null or empty!");
		if (string.IsNullOrEmpty(filenameFormatted)) throw new ArgumentException("Parameter 'filenameFormatted' is null or empty!");
		Permission result = s_Permission == Permission.Granted ? Permission.Granted : Permission.Denied;
		if (result != Permission.Granted) return result;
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
		return result;
	}
}
