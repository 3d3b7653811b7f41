/*
 * Manages what an NPC wears. It attaches wearable slots to bones of the model, tracks the hat on
 * the head, spawns the hand prop a hat type defines and records the hat's preferred activity.
 * WearableGiven and WearableTaken react to items arriving at or leaving attachments and set the
 * holding animation from the hand point's claim. AdjustToRequirements swaps in a required hat,
 * hides the stored one and locks the head point; RevertBack destroys the temporary props, restores
 * the stored hat and unlocks. Setup indexes WearableSettings by slot position, so there must be at
 * least as many settings as slots.
 */
using UnityEngine;

public class NPCWearable : MonoBehaviour
{
	public WearableAttachment[] WearableSlots
	{
		get { return _wearableSlots; }
	}

	public WearableAttachment CurrentHat
	{
		get { return _currentHat; }
	}

	public IslandActivitySettings PreferredActivity
	{
		get { return _preferredActivity; }
	}

	[SerializeField] private WearableAttachment[] _wearableSlots;
	[SerializeField] private WearableAttachment _handAttachment, _headAttachment;

	private Transform _wearableParent;
	private NPCAnimator _animation;
	private WearableAttachment _currentHat, _storedHat;
	private IslandActivitySettings _preferredActivity;

	public void Setup(IslandNPC npc)
	{
		_animation = npc.Animation;

		for (int i = 0; i < _wearableSlots.Length; i++)
		{
			WearableSettings settings = npc.Settings.WearableSettings[i];

			// Finds the named bone under the model and writes it into _wearableParent, which is
			// reused for every slot.
			IslandNPC.FindDescendant(settings.ParentName, npc.ModelSlot, ref _wearableParent);
			// Passing false keeps the slot's local transform relative to the new bone.
			_wearableSlots[i].transform.SetParent(_wearableParent, false);

			_wearableSlots[i].SetupNPCConnection(this);

			// Only each slot's first attach point is configured from settings.
			_wearableSlots[i].AttachPointsOthers[0].transform.localPosition = settings.LocalPos;
			_wearableSlots[i].AttachPointsOthers[0].transform.localEulerAngles = settings.LocalEuler;
			_wearableSlots[i].AttachPointsOthers[0].transform.localScale = settings.LocalScale;
			_wearableSlots[i].AttachPointsOthers[0].OverrideRadius(settings.PointSize);
		}
	}

	private bool _wearablesAdjusted;
	private bool _onLockDown;

	#region Bad Script Situation
	public System.Action OnWearableGiven, OnWearableChecked;

	public void WearableGiven(WearableAttachment item, WearableAttachment npcAttachment)
	{
		// Outside lockdown, the head point's claim is cleared on every give.
		if (!_onLockDown)
			_headAttachment.AttachPointsOthers[0].Claimed = false;

		// Only a new item arriving at the head replaces the hat; any previous hand prop is removed
		// before the new one spawns.
		if (_headAttachment == npcAttachment && item != _currentHat)
		{
			_currentHat = item;
			RemovePrevItem(_handAttachment);

			if (_currentHat != null && _currentHat.TypeSettings != null)
			{
				if (_currentHat.TypeSettings.HandItem != null)
				{
					SpawHandItem(_currentHat.TypeSettings.HandItem);
				}

				if (_currentHat.TypeSettings.PrefferedActivity != null)
				{
					_preferredActivity = _currentHat.TypeSettings.PrefferedActivity;
				}
			}

			_currentHat.ClaimedByNPC = true;
		}
		_animation.HoldingObject(_handAttachment.AttachPointsOthers[0].Claimed);

		if (OnWearableGiven != null)
			OnWearableGiven();
	}

	public void WearableTaken()
	{
		// While the head point is still claimed, as it is during lockdown, the hat and its hand
		// prop are kept.
		if (!_headAttachment.AttachPointsOthers[0].Claimed)
		{
			if (_currentHat != null)
				_currentHat.ClaimedByNPC = false;
			_currentHat = null;

			_preferredActivity = null;
			RemovePrevItem(_handAttachment);
		}

		_animation.HoldingObject(_handAttachment.AttachPointsOthers[0].Claimed);
	}

	private void SpawHandItem(GameObject prop)
	{
		if (prop != null)
		{
			_handAttachment.AttachPointsOthers[0].Claimed = true;
			Instantiate(prop, _handAttachment.AttachPointsOthers[0].transform);
		}
		else
			_handAttachment.AttachPointsOthers[0].Claimed = false;

		_animation.HoldingObject(_handAttachment.AttachPointsOthers[0].Claimed);
	}

	private void RemovePrevItem(WearableAttachment bodyPiece)
	{
		if (bodyPiece.AttachPointsOthers[0].Claimed)
		{
			bodyPiece.AttachPointsOthers[0].Claimed = false;

			// Destroy is deferred until the end of the frame, so childCount stays the same
			// throughout this loop.
			for (int i = 0; i < bodyPiece.AttachPointsOthers[0].transform.childCount; i++)
				Destroy(bodyPiece.AttachPointsOthers[0].transform.GetChild(i).gameObject);
		}
	}

	public void WearableChecked()
	{
		if (OnWearableChecked != null)
			OnWearableChecked();
	}
	#endregion
	#region CustomPropsForSpecial
	/// <summary>
	/// A null requirement counts as met; otherwise the current hat's type must be that exact
	/// settings object.
	/// </summary>
	public bool HasRequirements(HatTypeSettings requirement)
	{
		if (requirement == null)
			return true;

		if (_currentHat != null)
		{
			return requirement == _currentHat.TypeSettings;
		}
		else
			return false;
	}

	public void AdjustToRequirements(HatTypeSettings requirement)
	{
		if (requirement == null)
			return;

		if (!HasRequirements(requirement))
		{
			// Records that RevertBack must undo the swap.
			_wearablesAdjusted = true;

			if (_currentHat != null)
			{
				// The current hat is kept in _storedHat and hidden so that RevertBack can reattach
				// it.
				_storedHat = _currentHat;

				_storedHat.DisconnectFromAttachment(false);
				_storedHat.TopTranform.gameObject.SetActive(false);
			}
				
			// The required hat and any particles go under the head point, which LockDown claims,
			// so RevertBack's RemovePrevItem destroys them.
			Instantiate(requirement.HatDefault, _headAttachment.AttachPointsOthers[0].transform);

			SpawHandItem(requirement.HandItem);

			if (requirement.Particles != null)
				Instantiate(requirement.Particles, _headAttachment.AttachPointsOthers[0].transform);
		}
		else
			_wearablesAdjusted = false;

		// Lockdown applies even when no swap was needed.
		LockDown(true);
	}

	public void RevertBack()
	{
		if (_wearablesAdjusted)
		{
			RemovePrevItem(_handAttachment);
			RemovePrevItem(_headAttachment);

			if (_storedHat != null)
			{
				_storedHat.TopTranform.gameObject.SetActive(true);
				_headAttachment.DoAdd(_storedHat, _headAttachment.AttachPointsOthers[0]);
				_storedHat = null;
			}
		}

		LockDown(false);
	}

	public void GiveHat(WearableAttachment hat)
	{
		_headAttachment.DoAdd(hat, _headAttachment.AttachPointsOthers[0]);
	}

	private void LockDown(bool value)
	{
		_onLockDown = value;

		// During lockdown the current hat cannot be grabbed and the head point stays claimed.
		if (_currentHat != null)
			_currentHat.AllowGrab = !value;

		_headAttachment.AttachPointsOthers[0].Claimed = value;
	}
	#endregion
}
