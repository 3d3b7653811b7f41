/*
 * Counts player-driven achievement statistics by listening to the grab logic's release events.
 * Before a release, the NPC and wearable attachment on the held interactable are recorded. After
 * the release, the same lookups run again, and a statistic only changes if they match what was
 * recorded. A released NPC adds to its running activity's statistic, or, if it has no activity, to
 * the land or water counter chosen by the release location. A released wearable is counted once it
 * ends up connected to a wearable attachment that has an NPC connection. The recorded references
 * are cleared after each post-release pass.
 */
using UnityEngine;
using UnityEngine.Assertions;

public class NPCAchievementStatistics : MonoBehaviour
{
	[SerializeField]
	private ObjectGrabLogic _objectGrabLogic = null;

	[SerializeField]
	private AchievementStatistic _releasedOnLandStatistic = null;

	[SerializeField]
	private AchievementStatistic _releasedOnWaterStatistic = null;

	private IslandNPC _currentNPC = null;

	private WearableAttachment _currentWearable = null;

	private void Awake()
	{
		// Both handlers must be registered, because the post-release handler compares against what
		// the pre-release handler stored.
		_objectGrabLogic.OnPreReleaseInteractable += _objectGrabLogic_OnPreReleaseInteractable;
		_objectGrabLogic.OnPostReleaseInteractable += _objectGrabLogic_OnPostReleaseInteractable;
	}

	private void _objectGrabLogic_OnPreReleaseInteractable(object sender, ReleaseInteractableEventArgs eArgs)
	{
		_currentNPC = GetIslandNPC(eArgs.Interactable);
		_currentWearable = GetWearable(eArgs.Interactable);
	}

	private void _objectGrabLogic_OnPostReleaseInteractable(object sender, ReleaseInteractableEventArgs eArgs)
	{
		if (!eArgs.Interactable)
		{
			return;
		}

		IslandNPC releasedNpc = GetIslandNPC(eArgs.Interactable);
		// The equality check ties the count to the NPC that was held going into this release.
		if (releasedNpc && releasedNpc == _currentNPC)
		{
			IslandActivity activity = releasedNpc.CurrentActivity;

			if (activity)
			{
				IslandActivity.Phase phase = activity.CurrentPhase;

				// The phase is read after the release has been applied, so only an activity that
				// is Running at that point is counted.
				if (phase == IslandActivity.Phase.Running)
				{
					IncreaseActivityStatistic(activity);
				}
			}
			else
			{
				#region GAME RULE FUNCTIONALITY: Where NPCs were released: water, land etc
				// None and Unknown releases change neither counter.
				switch (eArgs.ReleaseLocationType)
				{
					case ReleaseInteractableEventArgs.ReleaseLocationTypes.Land:
						if (_releasedOnLandStatistic)
						{
							_releasedOnLandStatistic.Value++;
						}
						break;

					case ReleaseInteractableEventArgs.ReleaseLocationTypes.Water:
						if (_releasedOnWaterStatistic)
						{
							_releasedOnWaterStatistic.Value++;
						}

						break;
				}
				#endregion
			}
		}

		WearableAttachment wearable = eArgs.Interactable.Attachment as WearableAttachment;
		if (wearable && _currentWearable == wearable)
		{
			// ConnectedTo is read after HasBeenReleased, so it reflects where the wearable ended
			// up.
			WearableAttachment wearTo = wearable.ConnectedTo as WearableAttachment;
			if (wearTo && wearTo.NPCConnection)
			{
				IncreaseWearableStatistic(wearable);
			}
		}

		_currentNPC = null;
		_currentWearable = null;
	}

	private IslandNPC GetIslandNPC(Interactable interactable)
	{
		if (interactable)
		{
			return interactable.GetComponent<IslandNPC>();
		}

		return null;
	}

	private WearableAttachment GetWearable(Interactable interactable)
	{
		if (interactable)
		{
			return interactable.Attachment as WearableAttachment;
		}

		return null;
	}

	private void IncreaseActivityStatistic(IslandActivity activity)
	{
		if (activity != null &&
			activity.Settings != null &&
			activity.Settings.StartedByUserStatistic != null)
		{
			activity.Settings.StartedByUserStatistic.Value++;
		}
	}

	private void IncreaseWearableStatistic(WearableAttachment wearable)
	{
		if (wearable != null &&
			wearable.TypeSettings != null &&
			wearable.TypeSettings.PlacedByUserStatistic != null)
		{
			wearable.TypeSettings.PlacedByUserStatistic.Value++;
		}
	}
}
