// The start: registers the game's scenes, loads one, and runs the frame loop for some game time, pressing on where the game waits for the player.
using System;
using System.Collections.Generic;
using System.Globalization;
using GoogleARCore;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
	public static void RegisterScenes()
	{
		StandIn.RegisterScene(IslandScene.Name, IslandScene.Build);
		StandIn.RegisterScene(AmigosScene.Name, AmigosScene.Build);
		StandIn.RegisterScene(MusicalMatesScene.Name, MusicalMatesScene.Build);
		StandIn.RegisterScene(MenuScene.Name, MenuScene.Build);
	}

	public static int Main(string[] args)
	{
		string scene = args.Length > 0 ? args[0] : IslandScene.Name;
		float seconds = args.Length > 1 ? float.Parse(args[1], CultureInfo.InvariantCulture) : 60f;
		bool ar = args.Length > 2 && args[2] == "AR";
		StandIn.Reset();
		RegisterScenes();
		if (SceneUtility.GetBuildIndexByScenePath(scene) < 0)
		{
			Console.Error.WriteLine("Unknown scene '" + scene + "'.");
			return 2;
		}
		// Started directly, a mode runs in the session the start names, as the camp guide asks for it; the Menu's Player picks the same.
		ARSessionHandler.RequestARSession(ar ? ARSessionType.ARSession : ARSessionType.GyroSession, null);
		SceneManager.LoadScene(scene);
		float end = seconds;
		while (Time.time < end && !StandIn.QuitRequested)
		{
			StandIn.Frame();
			Room.Act();
			Player.Act(ar);
		}
		StandIn.Quit();
		Console.WriteLine("Ran " + Time.frameCount + " frames, " + Time.time.ToString("0.0", CultureInfo.InvariantCulture) + " s of game time, " + StandIn.Exceptions.Count + " exceptions.");
		return StandIn.Exceptions.Count == 0 ? 0 : 1;
	}
}

// Does what a player does where the game waits on one: chooses the island in the camp guide once its dialog is open (its AR
// choice if asked), confirms the placement once the button turns interactable, and the first Amigo's spawn.
public static class Player
{
	public static void Act(bool ar = false)
	{
		CampGuideMainDialog main = UnityEngine.Object.FindObjectOfType<CampGuideMainDialog>();
		if (main && main.GetComponent<CanvasGroup>().interactable && !UnityEngine.Object.FindObjectOfType<SceneTransitionBase>())
		{
			string choice = IslandScene.Name + (ar ? " AR" : "") + "Button";
			Debug.Log("[Player] Choosing " + choice);
			StandIn.Click(main.transform.Find(choice).gameObject);
		}
		ARPlacementConfirmButton confirm = UnityEngine.Object.FindObjectOfType<ARPlacementConfirmButton>();
		StandardButton button = confirm ? confirm.GetComponentInChildren<StandardButton>() : null;
		CanvasGroup group = button ? button.GetComponent<CanvasGroup>() : null;
		if (group && group.interactable && GameController.Instance.CurrentPhase == GameController.Phase.Placement)
		{
			Debug.Log("[Player] Pressing " + confirm.name);
			StandIn.Click(button.gameObject);
		}
		AmigoGameFlow amigos = UnityEngine.Object.FindObjectOfType<AmigoGameFlow>();
		GameObject spawn = amigos && amigos.transform.childCount == 0 ? GameObject.Find("ConfirmButton") : null;
		if (spawn && spawn.GetComponent<CanvasGroup>().interactable)
		{
			Debug.Log("[Player] Pressing " + spawn.name);
			StandIn.Click(spawn);
		}
	}
}

// Does the room's part in the AR session: once a camera looks into it, ARCore detects the floor it looks at, FloorDepth below the
// camera, as one plane.
public static class Room
{
	public const float FloorDepth = 1.2f, FloorSize = 3f;
	private static readonly List<TrackedPlane> s_Planes = new List<TrackedPlane>();

	public static void Act()
	{
		if (ARSessionHandler.CurrentSession != ARSessionType.ARSession || !Camera.main)
			return;
		Session.GetTrackables(s_Planes);
		if (s_Planes.Count > 0)
			return;
		Ray ray = Camera.main.ScreenPointToRay(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f));
		float enter;
		if (new Plane(Vector3.up, Camera.main.transform.position + Vector3.down * FloorDepth).Raycast(ray, out enter))
		{
			Vector3 floor = ray.GetPoint(enter);
			Debug.Log("[Room] ARCore detects the floor at " + floor);
			StandIn.AddPlane(floor, Quaternion.identity, FloorSize, FloorSize);
		}
	}
}
