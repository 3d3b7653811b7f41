// Builds the Island scene in code as its scene file would: the AR layer, the controllers and flows, the placement UI.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class IslandScene
{
	public const string Name = "Island";

	public static void Build()
	{
		// Assets the scene references.
		LooseInstanceARLayer arInstance = Kit.Asset<LooseInstanceARLayer>("ARLayer Instance");
		GameEvent resetTap = Kit.Asset<GameEvent>("OnIslandResetTap");
		GameEvent grabStart = Kit.Asset<GameEvent>("OnReticleGrabStart");
		GameEvent grabStop = Kit.Asset<GameEvent>("OnReticleGrabStop");
		GameEvent reticleTap = Kit.Asset<GameEvent>("OnReticleTap");
		GameEventGameObject hover = Kit.Asset<GameEventGameObject>("OnInteractableHover");
		UIEvent placementStart = Kit.Asset<UIEvent>("ARPlacementStart");
		UIEvent placementStop = Kit.Asset<UIEvent>("ARPlacementStop");
		UIEvent positionFound = Kit.Asset<UIEvent>("ARValidPositionFound");
		UIEvent positionLost = Kit.Asset<UIEvent>("ARValidPositionLost");
		UIEvent positionConfirm = Kit.Asset<UIEvent>("ARPositionConfirm");
		GameEventFloat positionProgress = Kit.Asset<GameEventFloat>("ARPositionProgress");
		SceneLoader sceneLoader = Kit.Asset<SceneLoader>("Island SceneLoader", "_scenes", new[] { Name });

		ARLayer arLayer = BuildARLayer();
		GameObject app = Kit.Go("AppController");
		Kit.Add<AppController>(app, "_arController", arInstance);
		Kit.Add<CreateDeviceBindingARLayer>(app, "_bindType", 2 /* UseSceneInstance */);
		Kit.Set(app.GetComponent<CreateDeviceBindingARLayer>().GetBinding(), "_looseInstance", arInstance, "_gyroObject", arLayer);

		GameObject gameContainer = Kit.Go("GameContainer", arLayer.ArTransformRotation.GetChild(0));

		GameObject managers = Kit.Go("Managers");
		Kit.Add<DataManager>(managers);
		ActivityManager activityManager = Kit.Add<ActivityManager>(managers, "_randomConversationGapMinMax", new Vector2(15f, 30f), "_randomRelaxGapMinMax", new Vector2(20f, 40f));
		Kit.Add<RaycastControl>(managers);

		GameObject ui = BuildCanvas("UI");
		IslandReticleBehaviour reticle = Kit.Add<IslandReticleBehaviour>(Kit.UI("Reticle", ui.transform, typeof(Image)),
			"_reticleActive", Kit.Sprite("ReticleActive"), "_reticleInactive", Kit.Sprite("ReticleInactive"));
		Kit.Set(reticle, "_reticle", reticle.GetComponent<Image>());

		GameObject grab = Kit.Go("ObjectGrabLogic");
		ObjectGrabLogic grabLogic = Kit.Add<ObjectGrabLogic>(grab, "_arController", arInstance, "_rectUI", ui.transform, "_reticle", reticle,
			"_interactableHoverAction", hover, "_reticleGrabStartAction", grabStart, "_reticleGrabStopAction", grabStop, "_reticleTapAction", reticleTap);

		GameObject flows = Kit.Go("Flows");
		GameObject placementObject = Kit.Go("ARPlacement", flows.transform);
		ARPlacement placement = Kit.Add<ARPlacement>(placementObject, "_arPlacementStart", placementStart, "_arPlacementStop", placementStop,
			"_arValidPositionFound", positionFound, "_arValidPositionLost", positionLost, "_arPositionConfirm", positionConfirm);
		IslandPlacementFlow placementFlow = Kit.Add<IslandPlacementFlow>(Kit.Go("PlacementFlow", flows.transform), "_arPlacement", placement);
		IslandFlow islandFlow = Kit.Add<IslandFlow>(Kit.Go("IslandFlow", flows.transform), "_activityManager", activityManager, "_objectGrabLogic", grabLogic);

		GameController game = Kit.Add<GameController>(Kit.Go("GameController"), "_arController", arInstance, "_gameContainer", gameContainer,
			"_placementFlow", placementFlow, "_IslandFlow", islandFlow, "_onIslandResetTap", resetTap, "_sceneLoader", sceneLoader,
			"_selectionMat", Kit.Material("Selection"), "_selectionMat_TapOnly", Kit.Material("SelectionTapOnly"));
		Kit.Set(placementFlow, "_gameController", game);

		GameObject confirm = Kit.UI("ARPlacementConfirmButton", ui.transform);
		Kit.Add<RuntimeStandardButton>(confirm, "_prefab", StandardButtonPrefab());
		Kit.Add<ARPlacementConfirmButton>(confirm, "_progressBar", Kit.UI("ProgressBar", confirm.transform, typeof(Image)).GetComponent<Image>(),
			"_fillTime", 1.5f, "_onARValidPositionFound", positionFound, "_onARValidPositionLost", positionLost,
			"_onARPositionConfirm", positionConfirm, "_onARPositionProgress", positionProgress);
	}

	// The gyro-session AR layer: the island hangs under the anchor transforms, the user camera looks down at it.
	public static ARLayer BuildARLayer()
	{
		GameObject root = Kit.Go("ARLayer (Gyro)");
		Transform orientation = Kit.Go("OrientationControl", root.transform).transform;
		Transform arTransform = Kit.Go("ARTransform", orientation).transform;
		Transform anchorRotation = Kit.Go("AnchorRotation", arTransform).transform;
		Transform rotationControl = Kit.Go("RotationControl", anchorRotation).transform;
		Transform anchorOffset = Kit.Go("AnchorPosOffset", rotationControl).transform;
		Camera userCamera = Kit.Camera("UserCamera", root.transform, true);
		userCamera.transform.localRotation = Quaternion.Euler(35f, 0f, 0f);
		Camera selectionCamera = Kit.Camera("SelectionCamera", userCamera.transform, false);
		CameraScaledMovement scaledMovement = Kit.Add<CameraScaledMovement>(Kit.Go("CameraScaledMovement", anchorOffset));
		ARDetectionPlaneHandler planeHandler = Kit.Add<ARDetectionPlaneHandler>(Kit.Go("PlaneHandler", root.transform));
		GameObject fade = Kit.Go("ScreenFade", userCamera.transform, typeof(MeshFilter), typeof(MeshRenderer));
		fade.GetComponent<MeshRenderer>().sharedMaterial = Kit.Material("ScreenFade");
		ScreenFadeTransition transition = Kit.Add<ScreenFadeTransition>(fade, "_renderer", fade.GetComponent<MeshRenderer>(),
			"_meshFilter", fade.GetComponent<MeshFilter>(), "_rotationControl", rotationControl, "_cam", userCamera);
		return Kit.Add<ARLayer>(root, "_anchorRotation", anchorRotation, "_rotationControl", rotationControl, "_anchorPosOffSetControl", anchorOffset,
			"_orientationControl", orientation, "_arTransform", arTransform, "_userCam", userCamera, "_selectionCamera", selectionCamera,
			"_cameraScaledMovement", scaledMovement, "_planeHandler", planeHandler, "_screenTransition", transition);
	}

	public static GameObject BuildCanvas(string name)
	{
		GameObject canvas = Kit.Go(name, null, typeof(RectTransform), typeof(Canvas), typeof(CanvasScaler));
		Kit.Go("EventSystem", null, typeof(EventSystem));
		return canvas;
	}

	// The StandardButton prefab: a Button with background, icon, click feedback and arrow images.
	public static StandardButton StandardButtonPrefab()
	{
		GameObject prefab = StandIn.Prefab("StandardButton", typeof(RectTransform));
		prefab.AddComponent<Image>();
		Image icon = Kit.UI("Icon", prefab.transform, typeof(Image)).GetComponent<Image>();
		Image feedback = Kit.UI("ClickFeedback", prefab.transform, typeof(Image)).GetComponent<Image>();
		Image arrow = Kit.UI("Arrow", prefab.transform, typeof(Image)).GetComponent<Image>();
		return Kit.Add<StandardButton>(prefab, "_icon", icon, "_background", prefab.GetComponent<Image>(), "_canvasGroup", prefab.AddComponent<CanvasGroup>(),
			"_clickFeedbackDuration", 0.3f, "_clickFeedbackButtonScale", 0.9f, "_clickFeedbackSize", 1.5f, "_clickFeedbackImage", feedback, "_arrowImage", arrow);
	}
}
