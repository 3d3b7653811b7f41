/*
 * Static screen and asset-path helpers for the web view: the size getters pass Unity's Screen
 * values through in pixels, the scale getter reports a fixed value, and local StreamingAssets
 * files are addressed with the Android asset URL scheme.
 */
using UnityEngine;

/// <summary>
/// Helper for UniWebView.
/// </summary>
public class UniWebViewHelper
{
	/// <summary>
	/// Gets the height of the screen, as a workaround for iPhone X (abd other notched displays).
	/// </summary>
	/// <value>The height of the screen.</value>
	public static int screenHeight
	{
		get
		{
			return Screen.height;
		}
	}

	/// <summary>
	/// Gets the width of the screen, as a workaround for iPhone X (abd other notched displays).
	/// </summary>
	/// <value>The width of the screen.</value>
	public static int screenWidth
	{
		get
		{
			return Screen.width;
		}
	}

	/// <summary>
	/// Gets the scale applied on screen. For Retina and Retina HD device, the value will be 2 and 3.
	/// If the screen is not high resolution, 1 will be returned.
	/// </summary>
	/// <value>The scale of the screen.</value>
	public static int screenScale
	{
		get
		{
			// Always 1 here, whatever the display density.
			return 1;
		}
	}

	/// <summary>
	/// Gets the URL for a specific path in StreamingAssets folder.
	/// You can use this method to build the URL for local files in StreamingAssets.
	/// </summary>
	/// <returns>The URL to the path in StreamingAssets folder.</returns>
	/// <param name="path">The path of local file, relative to the root of StreamingAssets folder.</param>
	public static string streamingAssetURLForPath(string path)
	{
		return "file:///android_asset/" + path;
	}
}
