/*
 * Static utility methods for Unity scenes and UI: zeroing positions, screen aspect and orientation
 * tests, rectangle growth, overlap and containment, layer mask tests, enum maxima, M:SS time text,
 * camera visibility, recursive layer setting, prefab detection and physical screen size. The
 * methods share no state and can be called in any order. GetPhysicalScreenSize relies on
 * GetScreenDPI, and the canvas scale setter uses it to sort devices into size classes.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Interesting getting started points: https://docs.unity3d.com/ScriptReference/Screen.html
/// </summary>
public static class Helpers
{
	/// <summary>
	/// RectTransform is tested first because UI elements are placed by anchoredPosition3D, measured
	/// from the anchors; the as cast yields null for a plain Transform, which sends it to the
	/// localPosition branch.
	/// </summary>
	public static void SetLocalPositionZero(this Transform transform)
	{
		var rTransform = transform as RectTransform;
		if (rTransform)
			rTransform.anchoredPosition3D = Vector3.zero;
		else
			transform.localPosition = Vector3.zero;
	}

	/// <summary>
	/// Checks if the camera aspect ratio is wider than 1.4 (e.g. 16:9).
	/// </summary>
	public static bool IsWideScreen()
	{
		// Reads the main camera's pixel rectangle, so it throws if no enabled camera is tagged
		// MainCamera. 1920 by 1080 gives about 1.78 and returns true; 4:3 gives about 1.33 and
		// returns false.
		var aspect = Camera.main.pixelRect;
		return aspect.width / aspect.height > 1.4f;
	}

	public static bool IsLandscape(int width, int height)
	{
		// A square size counts as landscape, so exactly one of IsLandscape and IsPortrait is true
		// for any pair.
		return width >= height;
	}

	public static bool IsPortrait(int width, int height)
	{
		return width < height;
	}

	/// <summary>
	/// Checks if the Transforms are within range of each other.
	/// </summary>
	public static bool IsInRange(Transform t1, Transform t2, float range)
	{
		// Comparing squared lengths avoids a square root; the bound is inclusive, so points
		// exactly range apart count as in range.
		return (t1.position - t2.position).sqrMagnitude <= range * range;
	}

	/// <summary>
	/// Grow a rectangle
	/// </summary>
	public static Rect GrowRect(Rect rect, float grow)
	{
		// Rect is a struct, so the input is left untouched. Growing (0,0,10,10) by 2 gives
		// (-2,-2,14,14); a negative grow shrinks it.
		var newRect = new Rect(rect);
		newRect.xMin -= grow;
		newRect.yMin -= grow;
		newRect.xMax += grow;
		newRect.yMax += grow;
		return newRect;
	}

	/// <summary>
	/// Checks two rectangles on intersection.
	/// </summary>
	public static bool RectIntersects(Rect rect1, Rect rect2)
	{
		// Strict comparisons mean rects that only share an edge do not intersect: (0,0,10,10) and
		// (10,0,5,5) fail at 10 < 10.
		return rect2.x < rect1.x + rect1.width &&
			   rect2.y < rect1.y + rect1.height &&
			   rect2.x + rect2.width > rect1.x &&
			   rect2.y + rect2.height > rect1.y;
	}

	/// <summary>
	/// Checks if the second rectangle is completely inside of the main rectangle
	/// </summary>
	public static bool RectContains(Rect mainRect, Rect checkRect)
	{
		float mainWidth = mainRect.width;
		float mainHeight = mainRect.height;
		float checkX = checkRect.x;
		float checkY = checkRect.y;
		float checkWidth = checkRect.width;
		float checkHeight = checkRect.height;
		// Any negative size rejects the check outright.
		if (mainWidth < 0f || mainHeight < 0f || checkWidth < 0f || checkHeight < 0f)
			return false;
        
		float mainX = mainRect.x;
		float mainY = mainRect.y;
		// The check rect must start at or beyond the main rect's x and y.
		if (checkX < mainX || checkY < mainY)
			return false;
        
		// From here mainWidth and checkWidth hold right edges. With non-negative sizes this rejects a
		// zero-width check rect or one whose right edge passes the main one; main (0,0,10,10) and
		// check (2,2,8,3) give edges 10 and 10 and pass.
		mainWidth += mainX;
		checkWidth += checkX;
		if ((checkWidth <= checkX || mainWidth < mainX || checkWidth > mainWidth) && (mainWidth >= mainX || checkWidth > mainWidth))
			return false;
        
		// The same rule is applied on y with the y-max edges, and its result is returned directly.
		mainHeight += mainY;
		checkHeight += checkY;
		return !((checkHeight <= checkY || mainHeight < mainY || checkHeight > mainHeight) && (mainHeight >= mainY || checkHeight > mainHeight));
	}

	/// <summary>
	/// Use like this:
	/// if (Helpers.LayerMaskCheck(layer, layerMask))
	/// </summary>
	public static bool LayerMaskCheck(int layer, LayerMask layerMask)
	{
		// Builds the single-bit mask for the layer; layer 5 gives 32, so a mask value containing
		// 32 returns true.
		return !(((1 << layer) & layerMask.value) == 0);
	}

	public static bool HasLayer(this LayerMask value, int layer)
	{
		// Same bit test as LayerMaskCheck, callable as an extension on the mask.
		return !(((1 << layer) & value.value) == 0);
	}

	public static bool IsNullOrEmpty(this string value)
	{
		return string.IsNullOrEmpty(value);
	}

	public static bool IsEnabledAndInteractable(this Selectable selectable)
	{
		// The component must be active and enabled, and its interactable flag must also be set.
		return selectable.isActiveAndEnabled && selectable.interactable;
	}

	public static bool IsNotEmpty(this string value)
	{
		return !string.IsNullOrEmpty(value);
	}

	public static EnumType HighestValueInEnum<EnumType>() where EnumType : System.IComparable
	{
		// The first value seeds the search, so an enum with no members throws here; with equal
		// values the first one met is kept.
		var values = (EnumType[]) System.Enum.GetValues(typeof(EnumType));
		var highest = values[0];
		for (int i = 0; i < values.Length; i++)
			if (values[i].CompareTo(highest) > 0)
				highest = values[i];
		return highest;
	}

	public static string TimeString_M_SS(float seconds)
	{
		// for M:SS (average race time maybe)
		var minutes = (int) seconds / 60;
		// The float is truncated to whole seconds first. For 125.7: minutes 2, seconds 5,
		// decimalSeconds 5, singleSeconds 0, giving "2:05"; minutes are not wrapped, so 3725 gives
		// "62:05".
		seconds = (int) seconds % 60;
		var decimalSeconds = (int) seconds % 10;
		var singleSeconds = (int) seconds / 10;
		return minutes + ":" + singleSeconds + decimalSeconds;
	}

	/// <summary>
	/// Checks if a worldposition is infront of the camera (in worldspace) and in the camera viewport rectangle.
	/// </summary>
	public static bool IsVisible(Camera camera, Vector3 worldPosition)
	{
		// A point whose world z is below the camera's z is rejected before projecting; the
		// viewport test then accepts 0 to 1 inclusive on x and y.
		if (worldPosition.z < camera.transform.position.z)
			return false;
		var viewport = camera.WorldToViewportPoint(worldPosition);
		return viewport.x >= 0f && viewport.x <= 1f && viewport.y >= 0f && viewport.y <= 1f;
	}

	/// <summary>
	/// Checks if a worldspace rectangle is infront of the camera (in worldspace) and in the camera viewport rectangle.
	/// </summary>
	public static bool IsVisible(Camera camera, Rect rect)
	{
		// Only the min and max corners are tested; as Vector2 they become points with z 0, so the
		// rect is treated as lying at world z 0.
		return IsVisible(camera, rect.min) && IsVisible(camera, rect.max);
	}

	/// <summary>
	/// Sets the layer of a object recursively.
	/// </summary>
	public static void SetLayer(GameObject go, int layer)
	{
		// set layer of this object
		go.layer = layer;

		// process all children if any
		var tr = go.transform;
		// Recurses depth first through every descendant, inactive ones included.
		for (int i = 0; i < tr.childCount; i++)
			SetLayer(tr.GetChild(i).gameObject, layer);
	}

	/// <summary>
	/// Checks if this instance is a prefab and not a scene instance/scene variable.
	/// </summary>
	public static bool IsPrefab(GameObject go)
	{
		//check for prefabs
		if (Application.isEditor && !Application.isPlaying)
			throw new System.InvalidOperationException("Method is only allowed in PlayMode: IsPrefab");
        
		// The guard above limits this to play mode or builds; any object whose scene reports a
		// negative build index counts as a prefab.
		return go.scene.buildIndex < 0;
	}

	/// <summary>
	/// Hypotenuse in pixels divided by physical dpi.
	/// </summary>
	public static float GetPhysicalScreenSize()
	{
		// For 1080 by 1920 at 480 dpi the diagonal is about 2203 pixels, about 4.59 inches.
		return Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height) / GetScreenDPI();
	}


	/// <summary>
	/// https://stackoverflow.com/questions/18791281/how-to-get-the-physical-screen-size-in-android-and-in-unity
	/// </summary>
	public static float GetScreenDPI()
	{
		float dpi = Screen.dpi;
		//Since Unity returns a 0 value on some Android devices
		//as well, to get the DPI of a device we need to create
		//native class instance to fetch the screen DPI.
		if (dpi > 0) return dpi;
        // The fallback reads the current activity's default display metrics through Java calls, so
        // it needs the Android player.
        AndroidJavaClass actClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject actObj =  actClass.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject metrics = new AndroidJavaObject("android.util.DisplayMetrics");
        actObj.Call<AndroidJavaObject>("getWindowManager")
              .Call<AndroidJavaObject>("getDefaultDisplay")
              .Call("getMetrics", metrics);
        // Averages horizontal and vertical density; 400 and 410 give 405.
        return (metrics.Get<float>("xdpi")+metrics.Get<float>("ydpi")) * 0.5f;
	}
}
