/*
 * Decides what island NPCs do next. Once the island is initialised, each frame runs two timers
 * measured against Time.time: one periodically tries to start a conversation around a random NPC,
 * and the other starts a random group relax activity and pushes it onto the priority list.
 * GetRandomLegitActivity picks an NPC's next activity in three stages: its preferred activity,
 * then priority activities from newest to oldest, then a random filtered candidate. Start must
 * seed both gap times before Update fires.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ActivityManager : MonoSingleton<ActivityManager>
{
	/// <summary>
	/// Pool of reusable conversation activities. An entry whose phase is Unavailable counts as free
	/// and can be set up at a new location.
	/// </summary>
	[SerializeField]
	private List<SocializeActivity> _dynamicSocializeActivities = new List<SocializeActivity>();

	/// <summary>
	/// X is the minimum and Y the maximum number of seconds between successful conversation starts.
	/// </summary>
	[SerializeField]
	[Header("Conversations")]
	private Vector2 _randomConversationGapMinMax;

	/// <summary>
	/// Time.time of the last conversation attempt, whether or not it succeeded.
	/// </summary>
	private float _prevRandomConversation;

	private float _randomConversationGapTime;

	[SerializeField]
	[Header("Group Relax")]
	private Vector2 _randomRelaxGapMinMax;

	private GroupRelaxActivity _relaxActivity;

	private float _prevRelaxTime;

	private float _randomRelaxGapTime;

	/// <summary>
	/// Ordered oldest to newest. GetRandomLegitActivity searches from the end, so the most recently
	/// added activity is offered first.
	/// </summary>
	private List<IslandActivity> _prioActivities = new List<IslandActivity>();

	public List<IslandActivity> PrioActivities => _prioActivities;

	private void Start()
	{
		// The timestamps start at 0, so the first attempt fires once Time.time exceeds these
		// random gaps.
		_randomConversationGapTime = Random.Range(_randomConversationGapMinMax.x, _randomConversationGapMinMax.y);
		_randomRelaxGapTime = Random.Range(_randomRelaxGapMinMax.x, _randomRelaxGapMinMax.y);
	}

	private void Update()
	{
		if (MonoSingleton<GameController>.Instance.IslandInitialised)
		{
			ConversationUpdate();
			RelaxUpdate();
		}
	}

	private void ConversationUpdate()
	{
		if (Time.time - _prevRandomConversation > _randomConversationGapTime)
		{
			bool started = false;
			// Picks an NPC uniformly at random. An empty IslandNPCs list makes index 0 out of
			// range.
			IslandNPC islandNPC = MonoSingleton<DataManager>.Instance.IslandNPCs[Random.Range(0, MonoSingleton<DataManager>.Instance.IslandNPCs.Count)];
			if (islandNPC.AvaliableForNewActivity())
			{
				started = TryStartNPCConversation(islandNPC);
			}
			// The timestamp is updated even on failure, so a failed attempt retries after 1.5
			// seconds instead of every frame.
			_prevRandomConversation = Time.time;
			if (started)
			{
				_randomConversationGapTime = Random.Range(_randomConversationGapMinMax.x, _randomConversationGapMinMax.y);
			}
			else
			{
				_randomConversationGapTime = 1.5f;
			}
		}
	}

	private void RelaxUpdate()
	{
		if (_relaxActivity != null && _relaxActivity.CurrentPhase == IslandActivity.Phase.Unavailable)
		{
			return;
		}
		// On each elapsed gap, a random group relax activity is started and moved to the top of
		// the priority list. The same one may be picked twice in a row.
		if (Time.time - _prevRelaxTime > _randomRelaxGapTime)
		{
			if (_relaxActivity != null)
			{
				RemovePrio(_relaxActivity);
			}
			GroupRelaxActivity groupRelaxActivity = MonoSingleton<DataManager>.Instance.GroupRelaxActivities[Random.Range(0, MonoSingleton<DataManager>.Instance.GroupRelaxActivities.Count)];
			groupRelaxActivity.StartRunningActivity();
			AddPrio(groupRelaxActivity);
			_prevRelaxTime = Time.time;
			_randomRelaxGapTime = Random.Range(_randomRelaxGapMinMax.x, _randomRelaxGapMinMax.y);
		}
	}

	/// <summary>
	/// Returns null when no stage finds anything. prevActivity is excluded from stages two and
	/// three, but not from stage one.
	/// </summary>
	public IslandActivity GetRandomLegitActivity(IslandNPC npc, IslandActivity prevActivity)
	{
		// Returns the first activity whose Settings match the preference and that allows the NPC,
		// ignoring phase and fullness.
		if (npc.Wearables.PreferredActivity != null)
		{
			for (int i = 0; i < MonoSingleton<DataManager>.Instance.Activities.Count; i++)
			{
				IslandActivity islandActivity = MonoSingleton<DataManager>.Instance.Activities[i];
				if (islandActivity.Settings == npc.Wearables.PreferredActivity && islandActivity.AllowsNPC(npc))
				{
					return MonoSingleton<DataManager>.Instance.Activities[i];
				}
			}
		}
		// Skips activities that are Unavailable, disallow the NPC, are full, or equal
		// prevActivity.
		for (int i = _prioActivities.Count - 1; i > -1; i--)
		{
			if (_prioActivities[i].CurrentPhase != IslandActivity.Phase.Unavailable && _prioActivities[i].AllowsNPC(npc))
			{
				if (_prioActivities[i].Full())
				{
					continue;
				}
				if (_prioActivities[i] != prevActivity)
				{
					return _prioActivities[i];
				}
			}
		}
		// Alternates activity types. If the last two past activities were both relaxing, the
		// search switches to non-relaxing, and vice versa. Otherwise about 15% of picks search
		// relaxing activities (Random.value > 0.85). The code needs PastActivities to have at
		// least two slots.
		bool lastTwoSameType = false;
		bool switchToRelax = false;
		if (npc.PastActivities[0] != null && npc.PastActivities[1] != null && npc.PastActivities[0].Settings.RelaxingType == npc.PastActivities[1].Settings.RelaxingType)
		{
			lastTwoSameType = true;
			switchToRelax = !npc.PastActivities[0].Settings.RelaxingType;
		}
		bool searchRelax = Random.value > 0.85f;
		if (lastTwoSameType)
		{
			searchRelax = switchToRelax;
		}
		// All filters must hold. The result is chosen uniformly from the surviving list.
		List<IslandActivity> candidates = (from i in MonoSingleton<DataManager>.Instance.Activities
			where i.CurrentPhase != IslandActivity.Phase.Unavailable
			where i != prevActivity
			where i.Settings.RelaxingType == searchRelax
			where i.NPCMeetsRequirements(npc)
			where !i.Full()
			where i.AttachmentRules.CanAdd(npc.Attachment, null)
			where !npc.UnwantedActivities.Contains(i)
			select i).ToList();
		if (candidates.Count > 0)
		{
			return candidates[Random.Range(0, candidates.Count)];
		}
		return null;
	}

	/// <summary>
	/// Returns true only when a free conversation activity exists and at least two available NPCs,
	/// the main NPC included if it is available, stand within 4.5 units of the main NPC.
	/// </summary>
	public bool TryStartNPCConversation(IslandNPC npcMain)
	{
		SocializeActivity socializeActivity = null;
		for (int i = 0; i < _dynamicSocializeActivities.Count; i++)
		{
			if (_dynamicSocializeActivities[i].CurrentPhase == IslandActivity.Phase.Unavailable)
			{
				socializeActivity = _dynamicSocializeActivities[i];
				break;
			}
		}
		if (socializeActivity == null)
		{
			return false;
		}
		Vector3 center = Vector3.zero;
		List<IslandNPC> nearbyNPCs = new List<IslandNPC>();
		for (int j = 0; j < MonoSingleton<DataManager>.Instance.IslandNPCs.Count; j++)
		{
			IslandNPC islandNPC = MonoSingleton<DataManager>.Instance.IslandNPCs[j];
			float distance = Vector3.Distance(islandNPC.transform.position, npcMain.transform.position);
			// The main NPC is at distance 0, so it counts itself when available. A count of 1
			// therefore means it is alone.
			if (islandNPC.AvaliableForNewActivity() && distance < 4.5f)
			{
				nearbyNPCs.Add(islandNPC);
				center += islandNPC.transform.position;
			}
		}
		if (nearbyNPCs.Count == 0)
		{
			return false;
		}
		if (nearbyNPCs.Count > 1)
		{
			// The centre averages every nearby NPC, but only the first three in IslandNPCs order
			// join. For example, with 4 found, the centre is the mean of 4 positions and 3 NPCs go
			// there.
			center /= nearbyNPCs.Count;
			socializeActivity.SetupAtLocation(center);
			int joiningCount = Mathf.Min(nearbyNPCs.Count, 3);
			for (int k = 0; k < joiningCount; k++)
			{
				nearbyNPCs[k].GoToActivity(socializeActivity);
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Removing first keeps each activity in the list once and moves a re-added activity to the
	/// end, the highest priority.
	/// </summary>
	public void AddPrio(IslandActivity activity)
	{
		RemovePrio(activity);
		_prioActivities.Add(activity);
	}

	/// <summary>
	/// Does nothing when the activity is absent.
	/// </summary>
	public void RemovePrio(IslandActivity activity)
	{
		if (_prioActivities.Contains(activity))
		{
			_prioActivities.Remove(activity);
		}
	}
}
