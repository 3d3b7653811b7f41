// The look and feel: the screen fade, the night values, the viewport lock and the small movers and helpers, one case each.
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LookAndFeelTests : GameTest
{
	/// <summary>
	/// Each case calls the static method named "Check" plus the part. The nameof entries follow the
	/// component types, so a Check method must keep the matching name, or CreateDelegate fails for
	/// that case.
	/// </summary>
	[Theory]
	[InlineData(nameof(ScreenFadeTransition))]
	[InlineData(nameof(SetGlobalShaderValues))]
	[InlineData(nameof(LockCameraViewPortToUI))]
	[InlineData(nameof(AFXAnimationCamera))]
	[InlineData(nameof(BackgroundScroller))]
	[InlineData(nameof(LookAtCamera))]
	[InlineData(nameof(Rotate))]
	[InlineData(nameof(Rotator))]
	[InlineData(nameof(SineMove))]
	[InlineData(nameof(SineScale))]
	[InlineData(nameof(PopInOnEnable))]
	[InlineData(nameof(SpriteAnimator))]
	[InlineData(nameof(UnparentOnRuntime))]
	[InlineData(nameof(DisableRendererOnAwake))]
	[InlineData(nameof(SceneEditOnly))]
	public void EachPartDoesItsLook(string part)
	{
		((Action)Delegate.CreateDelegate(typeof(Action), typeof(LookAndFeelTests), "Check" + part))();
	}

	/// <summary>
	/// Passes when actual lies within 0.01 of expected. For example, expected 0.3 accepts 0.29 to
	/// 0.31.
	/// </summary>
	private static void Near(float expected, float actual) { Assert.InRange(actual, expected - 0.01f, expected + 0.01f); }

	private static void CheckScreenFadeTransition()
	{
		ARLayer layer = null;
		StandIn.Build(() => layer = Kit.ARLayer());
		// A frame passes before the fade material is read. It starts at an alpha of 0 on a
		// four-vertex quad.
		StandIn.Frame();
		Material fade = layer.ScreenTransition.GetComponent<Renderer>().material;
		Assert.Equal(0f, fade.GetFloat("_Alpha"));
		Assert.Equal(4, layer.ScreenTransition.GetComponent<MeshFilter>().sharedMesh.vertexCount);
		// Halfway through a one-second cover the alpha lies between 0.3 and 0.9.
		layer.ScreenTransition.CoverScreen(true, 1f);
		StandIn.Run(0.5f);
		Assert.InRange(fade.GetFloat("_Alpha"), 0.3f, 0.9f);
		// A 0.2 second uncover leaves the alpha at exactly 0 once a second has passed.
		layer.ScreenTransition.CoverScreen(false, 0.2f);
		StandIn.Run(1f);
		Assert.Equal(0f, fade.GetFloat("_Alpha"));
	}

	private static void CheckSetGlobalShaderValues()
	{
		Load(IslandScene.Name);
		Material water = Kit.Material("Water");
		Color edge = new Color(0f, 0.5f, 1f, 1f), night = new Color(0.2f, 0.2f, 0.5f, 1f);
		water.SetColor("_EdgeColor", edge);
		SetGlobalShaderValues values = Kit.Add<SetGlobalShaderValues>(Kit.Go("Night"), "_nightColor", night, "_waterMaterial", water);
		StandIn.Frame();
		Assert.Equal(night, Shader.GetGlobalColor("_GlobalNightColor"));
		values.SetNightValue01(0.5f);
		Assert.Equal(0.5f, Shader.GetGlobalFloat("_GobalNightValue"));
		// The background colour is halfway between the water edge colour and that colour tinted by
		// the night colour. Here edge times night is (0, 0.1, 0.5, 1), so the expected colour is
		// (0, 0.3, 0.75, 1).
		Assert.Equal(Color.Lerp(edge, edge * night, 0.5f), AppController.Instance.ArLayer.UserCamera.backgroundColor);
	}

	private static void CheckLockCameraViewPortToUI()
	{
		Camera cam = Kit.Camera("Camera", null, false);
		RectTransform bar = (RectTransform)Kit.UI("Bar", null).transform;
		// With the bar at 30% of the screen height, the viewport starts at 0.3 and is 0.7 high.
		// The expected 48 degree field of view is the linear curve's value at 0.3: 30 + 0.3 × 60.
		bar.position = new Vector3(540f, Screen.height * 0.3f, 0f);
		Kit.Add<LockCameraViewPortToUI>(cam.gameObject, "_uiTransform", bar, "_fovCurve", AnimationCurve.Linear(0f, 30f, 1f, 90f), "_minHeight", 0.5f);
		StandIn.Frame();
		Near(0.3f, cam.rect.y);
		Near(0.7f, cam.rect.height);
		Near(48f, cam.fieldOfView);
		// Above the minimum height's reach the viewport keeps to the screen top.
		bar.position = new Vector3(540f, Screen.height * 0.7f, 0f);
		// With the bar at 70%, the viewport start is held at 0.5 so that the 0.5 minimum height
		// still fits.
		StandIn.Frame();
		Near(0.5f, cam.rect.y);
		Near(0.5f, cam.rect.height);
	}

	private static void CheckAFXAnimationCamera()
	{
		// After a frame the camera is parented to the pivot and sorts transparency
		// orthographically.
		Transform pivot = Kit.Go("Pivot").transform;
		pivot.SetPositionAndRotation(new Vector3(1f, 2f, 3f), Quaternion.Euler(0f, 90f, 0f));
		Camera cam = Kit.Camera("AFX", null, false);
		cam.gameObject.AddComponent<AFXAnimationCamera>().Pivot = pivot;
		StandIn.Frame();
		Assert.Same(pivot, cam.transform.parent);
		Assert.Equal(TransparencySortMode.Orthographic, cam.transparencySortMode);
		// Setup(false) unparents the camera. It is left at the pivot's position with an identity
		// rotation, within 0.01 degrees.
		cam.GetComponent<AFXAnimationCamera>().Setup(false);
		Assert.Null(cam.transform.parent);
		Assert.Equal(pivot.position, cam.transform.position);
		Assert.InRange(Quaternion.Angle(Quaternion.identity, cam.transform.rotation), 0f, 0.01f);
	}

	private static void CheckBackgroundScroller()
	{
		GameObject canvas = Kit.Go("Canvas", null, typeof(RectTransform), typeof(Canvas));
		GameObject background = Kit.UI("Background", canvas.transform, typeof(Image));
		background.GetComponent<Image>().sprite = Kit.Sprite("Waves", 64);
		Kit.Add<BackgroundScroller>(background, "_scrollSpeed", 100f);
		StandIn.Run(1f);
		// The strip is as wide as whole 64 pixel tiles across the screen plus four. A 1080 wide
		// screen gives floor(16.875) + 4 = 20 tiles, so 1280.
		Assert.Equal(64f * (Mathf.Floor(Screen.width / 64f) + 4f), ((RectTransform)background.transform).sizeDelta.x);
		// The x position is the distance scrolled, wrapped to one 64 pixel tile.
		Near(100f * Time.time % 64f, background.transform.localPosition.x);
	}

	private static void CheckLookAtCamera()
	{
		// With the camera at z = -10 and the sign at the origin, the sign's forward must point
		// back, toward the camera.
		Kit.Camera("Main", null, true).transform.position = new Vector3(0f, 0f, -10f);
		Transform sign = Kit.Go("Sign", null, typeof(LookAtCamera)).transform;
		StandIn.Frame();
		Assert.Equal(Vector3.back, sign.forward);
	}

	private static void CheckRotate()
	{
		Transform spinner = Kit.Go("Spinner").transform;
		spinner.eulerAngles = new Vector3(0f, 30f, 0f);
		spinner.gameObject.AddComponent<Rotate>();
		StandIn.Run(1f);
		// Starting from 30 degrees, the spinner turns 100 degrees per second about y.
		Near(30f + 100f * Time.time, spinner.eulerAngles.y);
	}

	private static void CheckRotator()
	{
		Transform spinner = Kit.Go("Spinner").transform;
		Kit.Add<Rotator>(spinner.gameObject, "_rotateVector", Vector3.up, "_speed", 45f);
		StandIn.Run(1f);
		// The spinner turns 45 degrees per second about the given up axis.
		Near(45f * Time.time, spinner.eulerAngles.y);
	}

	private static void CheckSineMove()
	{
		Transform bobber = Kit.Go("Bobber").transform;
		// The base is one unit along x, with a 2 unit y swing at π per second and no x speed.
		Kit.Add<SineMove>(bobber.gameObject, "_basePos", Vector3.right, "_offset", new Vector3(0f, 2f, 0f), "_speed", new Vector3(0f, Mathf.PI, 0f));
		StandIn.Run(0.5f);
		StandIn.Frame();
		// Near 0.5 seconds, sin(π × 0.5) = 1, so y reaches 2 while x stays at the base of 1.
		Near(1f, bobber.localPosition.x);
		Near(2f, bobber.localPosition.y);
	}

	private static void CheckSineScale()
	{
		Transform pulser = Kit.Go("Pulser").transform;
		// The scale is 1 plus 0.5 times sin(π t).
		Kit.Add<SineScale>(pulser.gameObject, "_baseScale", 1f, "_offset", 0.5f, "_scaleSpeed", Mathf.PI);
		StandIn.Run(0.5f);
		StandIn.Frame();
		// Near 0.5 seconds this gives 1 + 0.5 × 1 = 1.5.
		Near(1.5f, pulser.localScale.x);
	}

	private static void CheckPopInOnEnable()
	{
		GameObject popper = Kit.Go("Popper");
		popper.SetActive(false);
		popper.AddComponent<PopInOnEnable>();
		// Enabling the object sets its scale to zero at once.
		popper.SetActive(true);
		Assert.Equal(Vector3.zero, popper.transform.localScale);
		// The scale is fully one by 0.6 seconds.
		StandIn.Run(0.6f);
		Assert.Equal(Vector3.one, popper.transform.localScale);
	}

	private static void CheckSpriteAnimator()
	{
		Sprite[] frames = { Kit.Sprite("0"), Kit.Sprite("1"), Kit.Sprite("2"), Kit.Sprite("3") };
		Image image = Kit.UI("Flag", null, typeof(Image)).GetComponent<Image>();
		Kit.Add<SpriteAnimator>(image.gameObject, "_image", image, "_framesPerSecond", 10f, "_sprites", frames);
		StandIn.Run(0.55f);
		// The frame index is floor(t × 10) mod 4. For example, t = 0.55 gives 5 mod 4 = 1.
		Assert.Same(frames[Mathf.FloorToInt(Time.time * 10f) % 4], image.sprite);
	}

	private static void CheckUnparentOnRuntime()
	{
		Transform child = null;
		// The child is built one unit up under a parent at (5, 0, 0).
		StandIn.Build(() =>
		{
			Transform parent = Kit.Go("Parent").transform;
			parent.position = new Vector3(5f, 0f, 0f);
			child = Kit.Go("Child", parent, typeof(UnparentOnRuntime)).transform;
			child.localPosition = Vector3.up;
		});
		// The child ends with no parent at world (0, 1, 0). Its local position is kept as the
		// world position, not (5, 1, 0).
		Assert.Null(child.parent);
		Assert.Equal(Vector3.up, child.position);
	}

	private static void CheckDisableRendererOnAwake()
	{
		MeshRenderer plane = null;
		StandIn.Build(() =>
		{
			// After a frame the renderer is disabled and the DisableRendererOnAwake component has
			// removed itself.
			plane = Kit.Go("HeatmapPlane", null, typeof(MeshRenderer)).GetComponent<MeshRenderer>();
			Kit.Add<DisableRendererOnAwake>(plane.gameObject, "_renderer", plane);
		});
		StandIn.Frame();
		Assert.False(plane.enabled);
		Assert.Null(plane.GetComponent<DisableRendererOnAwake>());
	}

	private static void CheckSceneEditOnly()
	{
		GameObject editOnly = null;
		StandIn.Build(() => editOnly = Kit.Go("EditOnly", null, typeof(SceneEditOnly)));
		StandIn.Frame();
		// Unity's overloaded == reports a destroyed object as null, which a plain reference check
		// would not. The object must be gone after the frame.
		Assert.True(editOnly == null);
	}
}
