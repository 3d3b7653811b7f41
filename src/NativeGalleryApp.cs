using UnityEngine;

public static class NativeGalleryApp
{
    public static void OpenPhoto(string url)
	{
		if (url == null)
			url = string.Empty;

		if (!url.StartsWith("file://"))
			url = "file://" + url;

#if UNITY_ANDROID && !UNITY_EDITOR
		AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");

        string[] galleryApps = new string[] { "com.google.android.gallery3d", "com.android.gallery", "com.android.gallery3d", "com.htc.album", "com.cooliris.media" };
        for (int i = 0; i < galleryApps.Length; i++)
        {
            AndroidJavaObject launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", galleryApps[i]);
            if (launchIntent != null)
            {
                currentActivity.Call("startActivity", launchIntent);
                break;
            }
        }
#endif
	}
}
