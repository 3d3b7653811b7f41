// Test base: a fresh engine, a private prefs folder and a fixed random seed for each test; a test fails if the game logged an exception.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	private static readonly string s_Data = Path.Combine(Path.GetTempPath(), "IslandGameTests" + Environment.ProcessId);

	protected GameTest()
	{
		StandIn.Reset();
		StandIn.Quiet = true;
		if (Directory.Exists(s_Data)) Directory.Delete(s_Data, true);
		StandIn.PersistentDataPath = s_Data;
		UnityEngine.Random.InitState(7);
		ARSessionHandler.RequestARSession(ARSessionType.GyroSession, null);
		ARSessionHandler.ResetPlacement();
	}

	// Loads a scene as the start does and runs its first frame.
	protected static void Load(string scene)
	{
		Program.RegisterScenes();
		SceneManager.LoadScene(scene);
		StandIn.Frame();
	}

	// Runs frames, as the start does, until the player has confirmed the placement and the island is up.
	protected static void PlaceIsland()
	{
		Assert.True(StandIn.RunUntil(() => { Player.Act(); return GameController.Instance.IslandInitialised; }, 10f));
	}

	public virtual void Dispose()
	{
		Assert.Empty(StandIn.Exceptions);
	}
}
