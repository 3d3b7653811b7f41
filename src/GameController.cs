/*
 * Runs the top-level game phases. Start hides the game container and waits for the AR layer from
 * the loose instance asset. Initialize then registers the island-reset handler and enters
 * Placement. GoToPhase always stops the current flow before starting the new phase's flow. A reset
 * clears AR placement, kills all DOTween tweens and reloads scenes. IslandInitialised is a shared
 * flag that gates ActivityManager's updates.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class GameController : MonoSingleton<GameController>
{
	public enum Phase
	{
		Placement,
		Island
	}

	[SerializeField]
	private LooseInstanceARLayer _arController;

	private Phase _currentPhase;

	private PhaseFlowController _currentFlow;

	[SerializeField]
	private Material _selectionMat;

	[SerializeField]
	private Material _selectionMat_TapOnly;

	[SerializeField]
	private GameObject _gameContainer;

	[SerializeField]
	private PhaseFlowController _placementFlow;

	[SerializeField]
	private PhaseFlowController _IslandFlow;

	[SerializeField]
	private GameEvent _onIslandResetTap;

	[SerializeField]
	private SceneLoader _sceneLoader;

	private ARLayer _arLayer;

	[HideInInspector]
	public bool IslandInitialised;

	public Phase CurrentPhase => _currentPhase;

	public Material SelectionMat => _selectionMat;

	public Material SelectionMat_TapOnly => _selectionMat_TapOnly;

	public GameObject GameContainer => _gameContainer;

	private void Start()
	{
		GameContainer.SetActive(value: false);
		if (_arController == null)
		{
			Debug.LogError("NO AR CONTROLLER !!");
		}
		else
		{
			// Initialize receives the ARLayer that OnInstanceAvailable hands back.
			_arController.OnInstanceAvailable(Initialize);
		}
	}

	private void Initialize(ARLayer layer)
	{
		_arLayer = layer;
		_onIslandResetTap.AddAction(this, IslandReset);
		StartPlacement();
	}

	private void IslandReset(UnityEngine.Object obj)
	{
		ARSessionHandler.ResetPlacement();
		DOTween.KillAll();
		_sceneLoader.LoadScenes();
	}

	/// <summary>
	/// Unregisters with the same owner and method pair used in Initialize.
	/// </summary>
	public override void OnDestroy()
	{
		_onIslandResetTap.RemoveAction(this, IslandReset);
	}

	private void StartPlacement()
	{
		if (ARSessionHandler.CurrentSession == ARSessionType.GyroSession)
		{
			// In a gyro session the island is offset by (0, 18, -45) before placement begins.
			_arLayer.TranslateIsland(new Vector3(0f, 18f, -45f));
		}
		GoToPhase(Phase.Placement);
	}

	public void GoToPhase(Phase phase)
	{
		Debug.Log("Go To Flow:" + phase);
		// The first call has no flow to stop.
		if (_currentFlow != null)
		{
			_currentFlow.StopFlow();
		}
		_currentPhase = phase;
		switch (phase)
		{
		case Phase.Placement:
			_currentFlow = _placementFlow;
			break;
		case Phase.Island:
			_currentFlow = _IslandFlow;
			break;
		}
		_currentFlow.StartFlow();
	}
}
