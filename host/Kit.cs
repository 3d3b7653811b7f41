// Small helpers the scene builders share: objects, components with their serialized fields, assets and blank placeholder art.
using System;
using GoogleARCore.Examples.Common;
using UnityEngine;

public static class Kit
{
	public static GameObject Go(string name, Transform parent = null, params Type[] components)
	{
		GameObject go = new GameObject(name, components);
		if (parent != null) go.transform.SetParent(parent, false);
		return go;
	}

	public static GameObject UI(string name, Transform parent, params Type[] components)
	{
		GameObject go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(parent, false);
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}

	// Adds a component and sets its serialized fields, given as name, value pairs.
	public static T Add<T>(GameObject go, params object[] fields) where T : Component
	{
		return Set(go.GetComponent<T>() ?? go.AddComponent<T>(), fields);
	}

	public static T Set<T>(T target, params object[] fields)
	{
		for (int i = 0; i < fields.Length; i += 2) StandIn.Set(target, (string)fields[i], fields[i + 1]);
		return target;
	}

	public static T Asset<T>(string name, params object[] fields) where T : ScriptableObject
	{
		return Set(StandIn.Asset<T>(name), fields);
	}

	// Blank placeholder art.
	public static Sprite Sprite(string name = "Blank", int size = 4)
	{
		Texture2D texture = new Texture2D(size, size);
		Sprite sprite = UnityEngine.Sprite.Create(texture, new Rect(0, 0, size, size), new Vector2(0.5f, 0.5f));
		sprite.name = name;
		return sprite;
	}

	public static Material Material(string name = "Blank")
	{
		return new Material(Shader.Find("Standard")) { name = name };
	}

	public static Camera Camera(string name, Transform parent, bool main)
	{
		GameObject go = Go(name, parent, typeof(Camera));
		if (main) go.tag = "MainCamera";
		return go.GetComponent<Camera>();
	}

	// The AppController, with the binding that hands the scene's AR layer to its instance asset in either session.
	public static void AppController(LooseInstanceARLayer arInstance, ARLayer arLayer)
	{
		GameObject app = Go("AppController");
		Add<AppController>(app, "_arController", arInstance);
		Add<CreateDeviceBindingARLayer>(app, "_bindType", 2 /* UseSceneInstance */);
		Set(app.GetComponent<CreateDeviceBindingARLayer>().GetBinding(), "_looseInstance", arInstance, "_gyroObject", arLayer, "_androidARCoreObject", arLayer);
	}

	// The AR layer, one for both sessions since it branches on the session itself: the user camera hangs under the anchor transforms,
	// which bring the placed anchor to the mode's content (at the world origin), so the camera looks down at it. The camera feed
	// under the camera hides itself in the AR session; the plane handler shows the detected planes while placing.
	public static ARLayer ARLayer()
	{
		GameObject root = Kit.Go("ARLayer");
		Transform orientation = Kit.Go("OrientationControl", root.transform).transform;
		Transform arTransform = Kit.Go("ARTransform", orientation).transform;
		Transform anchorRotation = Kit.Go("AnchorRotation", arTransform).transform;
		Transform rotationControl = Kit.Go("RotationControl", anchorRotation).transform;
		Transform anchorOffset = Kit.Go("AnchorPosOffset", rotationControl).transform;
		Camera userCamera = Kit.Camera("UserCamera", anchorOffset, true);
		userCamera.transform.localRotation = Quaternion.Euler(35f, 0f, 0f);
		Camera selectionCamera = Kit.Camera("SelectionCamera", userCamera.transform, false);
		CameraScaledMovement scaledMovement = Kit.Add<CameraScaledMovement>(Kit.Go("CameraScaledMovement", anchorOffset));
		GameObject feed = Kit.Go("CameraFeed", userCamera.transform, typeof(MeshFilter), typeof(MeshRenderer));
		feed.GetComponent<MeshRenderer>().sharedMaterial = Kit.Material("CameraFeed");
		Kit.Add<CameraFeedToggle>(feed);
		ARDetectionPlaneHandler planeHandler = Kit.Add<ARDetectionPlaneHandler>(Kit.Go("PlaneHandler", root.transform), "_detectionPlanePrefabAndroid", PlanePrefab());
		GameObject fade = Kit.Go("ScreenFade", userCamera.transform, typeof(MeshFilter), typeof(MeshRenderer));
		fade.GetComponent<MeshRenderer>().sharedMaterial = Kit.Material("ScreenFade");
		ScreenFadeTransition transition = Kit.Add<ScreenFadeTransition>(fade, "_renderer", fade.GetComponent<MeshRenderer>(),
			"_meshFilter", fade.GetComponent<MeshFilter>(), "_rotationControl", rotationControl, "_cam", userCamera);
		return Kit.Add<ARLayer>(root, "_anchorRotation", anchorRotation, "_rotationControl", rotationControl, "_anchorPosOffSetControl", anchorOffset,
			"_orientationControl", orientation, "_arTransform", arTransform, "_userCam", userCamera, "_selectionCamera", selectionCamera,
			"_cameraScaledMovement", scaledMovement, "_planeHandler", planeHandler, "_screenTransition", transition);
	}

	// The detected-plane prefab: visualiser, ARPlane and the sparkles over its mesh, with a particle system that only emits what it is told to.
	public static GameObject PlanePrefab()
	{
		ParticleSystem sparkles = StandIn.Prefab("Sparkles", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		ParticleSystem.MainModule main = sparkles.main;
		main.playOnAwake = false;
		GameObject prefab = StandIn.Prefab("DetectedPlane", typeof(MeshFilter), typeof(MeshRenderer), typeof(MeshCollider), typeof(DetectedPlaneVisualizer), typeof(ARPlane));
		prefab.GetComponent<MeshRenderer>().sharedMaterial = Material("DetectedPlane");
		Add<ARDetectionParticle>(prefab, "_particlePrefab", sparkles, "_meshFilter", prefab.GetComponent<MeshFilter>(), "_collider", prefab.GetComponent<MeshCollider>());
		return prefab;
	}
}
