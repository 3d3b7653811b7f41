/*
 * Drives the AR placement phase. Starting the flow begins AR placement, the game container is
 * hidden when placement starts, and the game moves to the Island phase when placement stops. The
 * event handlers are subscribed in Awake and removed in OnDestroy.
 */
using UnityEngine;

public class IslandPlacementFlow : PhaseFlowController
{
	#region Inspector Variables

	[SerializeField]
	private GameController _gameController = null;
	[SerializeField]
	private ARPlacement _arPlacement = null;
	[SerializeField]
	private Sprite _arPlacementThumbnailSprite = null;

	#endregion

	#region Unity Methods

	private void Awake ()
	{
		// Is the AR Placement a child of this container? If so it'll be disabled already so will need to be instantiated.

		if (_arPlacement.transform.parent != transform.parent && !_arPlacement.gameObject.activeInHierarchy)
		{
			_arPlacement = Instantiate(_arPlacement, transform.parent);
		}

		// Events.

		_arPlacement.OnPlacementStart += _arPlacement_OnPlacementStart;
		_arPlacement.OnPlacementStop += _arPlacement_OnPlacementStop;

		// Customise.

		if (_arPlacementThumbnailSprite)
		{
			_arPlacement.PlacementThumbnailPrefab.ThumbnailSprite = _arPlacementThumbnailSprite;
		}
	}

	private void OnDestroy ()
	{
		_arPlacement.OnPlacementStart -= _arPlacement_OnPlacementStart;
		_arPlacement.OnPlacementStop -= _arPlacement_OnPlacementStop;

		_arPlacement = null;
		_gameController = null;
		_arPlacementThumbnailSprite = null;
	}

	#endregion

	#region Phase Flow Methods

	public override void StartFlow ()
	{
		_active = true;
		
		// Fire up AR.

		_arPlacement.StartPlacement();
	}

	public override void StopFlow ()
	{
		_active = false;

		// Stop AR.

		_arPlacement.StopPlacement();
	}

	#endregion

	#region Event Handling

	private void _arPlacement_OnPlacementStart ()
	{
		_gameController.GameContainer.SetActive(false);
	}

	private void _arPlacement_OnPlacementStop ()
	{
		// Every stop event moves the game to the Island phase.
		_gameController.GoToPhase(GameController.Phase.Island);
	}

	#endregion
}
