using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ActivityManager : MonoSingleton<ActivityManager>
{
	[SerializeField]
	private List<SocializeActivity> _dynamicSocializeActivities = new List<SocializeActivity>();

	[SerializeField]
	[Header("Conversations")]
	private Vector2 _randomConversationGapMinMax;

	private float _prevRandomConversation;

	private float _randomConversationGapTime;

	[SerializeField]
	[Header("Group Relax")]
	private Vector2 _randomRelaxGapMinMax;

	private GroupRelaxActivity _relaxActivity;

	private float _prevRelaxTime;

	private float _randomRelaxGapTime;

	private List<IslandActivity> _prioActivities = new List<IslandActivity>();

	public List<IslandActivity> PrioActivities => _prioActivities;

	private void Start()
	{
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
			bool flag = false;
			IslandNPC islandNPC = MonoSingleton<DataManager>.Instance.IslandNPCs[Random.Range(0, MonoSingleton<DataManager>.Instance.IslandNPCs.Count)];
			if (islandNPC.AvaliableForNewActivity())
			{
				flag = TryStartNPCConversation(islandNPC);
			}
			_prevRandomConversation = Time.time;
			if (flag)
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

	public IslandActivity GetRandomLegitActivity(IslandNPC npc, IslandActivity prevActivity)
	{
		if (npc.Wearables.PreferredActivity != null)
		{
			for (int i = 0; i < MonoSingleton<DataManager>.Instance.Activities.Count; i++)
			{
				IslandActivity islandActivity = MonoSingleton<DataManager>.Instance.Activities[i];
				if ((Object)islandActivity.Settings == (Object)npc.Wearables.PreferredActivity && islandActivity.AllowsNPC(npc))
				{
					return MonoSingleton<DataManager>.Instance.Activities[i];
				}
			}
		}
		for (int num = _prioActivities.Count - 1; num > -1; num--)
		{
			if (_prioActivities[num].CurrentPhase != IslandActivity.Phase.Unavailable && _prioActivities[num].AllowsNPC(npc))
			{
				if (_prioActivities[num].Full())
				{
					continue;
				}
				if (_prioActivities[num] != prevActivity)
				{
					return _prioActivities[num];
				}
			}
		}
		bool flag = false;
		bool flag2 = false;
		if (npc.PastActivities[0] != null && npc.PastActivities[1] != null && npc.PastActivities[0].Settings.RelaxingType == npc.PastActivities[1].Settings.RelaxingType)
		{
			flag = true;
			flag2 = !npc.PastActivities[0].Settings.RelaxingType;
		}
		bool searchRelax = Random.value > 0.85f;
		if (flag)
		{
			searchRelax = flag2;
		}
		List<IslandActivity> list = (from i in MonoSingleton<DataManager>.Instance.Activities
			where i.CurrentPhase != IslandActivity.Phase.Unavailable
			where i != prevActivity
			where i.Settings.RelaxingType == searchRelax
			where i.NPCMeetsRequirements(npc)
			where !i.Full()
			where i.AttachmentRules.CanAdd(npc.Attachment, null)
			where !npc.UnwantedActivities.Contains(i)
			select i).ToList();
		if (list.Count > 0)
		{
			return list[Random.Range(0, list.Count)];
		}
		return null;
	}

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
		Vector3 zero = Vector3.zero;
		List<IslandNPC> list = new List<IslandNPC>();
		for (int j = 0; j < MonoSingleton<DataManager>.Instance.IslandNPCs.Count; j++)
		{
			IslandNPC islandNPC = MonoSingleton<DataManager>.Instance.IslandNPCs[j];
			float num = Vector3.Distance(islandNPC.transform.position, npcMain.transform.position);
			if (islandNPC.AvaliableForNewActivity() && num < 4.5f)
			{
				list.Add(islandNPC);
				zero += islandNPC.transform.position;
			}
		}
		if (list.Count == 0)
		{
			return false;
		}
		if (list.Count > 1)
		{
			zero /= (float)list.Count;
			socializeActivity.SetupAtLocation(zero);
			int num2 = Mathf.Min(list.Count, 3);
			for (int k = 0; k < num2; k++)
			{
				list[k].GoToActivity(socializeActivity);
			}
			return true;
		}
		return false;
	}

	public void AddPrio(IslandActivity activity)
	{
		RemovePrio(activity);
		_prioActivities.Add(activity);
	}

	public void RemovePrio(IslandActivity activity)
	{
		if (_prioActivities.Contains(activity))
		{
			_prioActivities.Remove(activity);
		}
	}
}
