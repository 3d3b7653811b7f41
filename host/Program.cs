// The start: registers the game's scenes, loads one, and runs the frame loop for some game time, pressing on where the game waits for the player.
using System;
using System.Globalization;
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
		StandIn.Reset();
		RegisterScenes();
		if (SceneUtility.GetBuildIndexByScenePath(scene) < 0)
		{
			Console.Error.WriteLine("Unknown scene '" + scene + "'.");
			return 2;
		}
		// Started directly, a mode runs in the gyro session, as the camp guide asks for it on a device without AR.
		ARSessionHandler.RequestARSession(ARSessionType.GyroSession, null);
		SceneManager.LoadScene(scene);
		float end = seconds;
		while (Time.time < end && !StandIn.QuitRequested)
		{
			StandIn.Frame();
			Player.Act();
		}
		StandIn.Quit();
		Console.WriteLine("Ran " + Time.frameCount + " frames, " + Time.time.ToString("0.0", CultureInfo.InvariantCulture) + " s of game time, " + StandIn.Exceptions.Count + " exceptions.");
		return StandIn.Exceptions.Count == 0 ? 0 : 1;
	}
}

// Does what a player does where the game waits on one: chooses the island in the camp guide once its dialog is open, confirms the placement once the button turns interactable, and the first Amigo's spawn.
public static class Player
{
	public static void Act()
	{
		CampGuideMainDialog main = UnityEngine.Object.FindObjectOfType<CampGuideMainDialog>();
		if (main && main.GetComponent<CanvasGroup>().interactable && !UnityEngine.Object.FindObjectOfType<SceneTransitionBase>())
		{
			Debug.Log("[Player] Choosing " + IslandScene.Name);
			StandIn.Click(main.transform.Find(IslandScene.Name + "Button").gameObject);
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
