/*
 * Configures one island activity as an asset. It covers how the activity is entered, which hats
 * and NPCs it admits, optional tween assets that replace default behaviour, animator parameter
 * names, statistics, an entry radius, a user limit and timing. Besides the read-only getters,
 * three helpers interpret the duration fields, and a value of zero or less makes DurationEndless
 * and HoldsNPC return true.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Island/ActivitySettings")]
public class IslandActivitySettings : ScriptableObject
{
	[SerializeField] private string _name;

	[SerializeField] private EntryMethod _entryType = EntryMethod.Radius;
	[SerializeField, Space(16f)] private bool 		_relaxingType;
	[Header("Limites")]
	[SerializeField, Space(16f)] private HatTypeSettings[] 	_hatsRequired;
	[SerializeField] private IslandNPCSettings[]	_allowedNPCs;
	
	[SerializeField, Space(16f)] private Tween_Base					_overrideBehaviour;
	[SerializeField] private Tween_Base				_overrideGrabbedBehaviour;
	[SerializeField] private string	_npcAnimTrigger;
	[SerializeField] private string	_npcAnimBoolean;

	[Header("Achievements")]

	[SerializeField, Space(16f)] private AchievementStatistic _startedStatistic;
	[SerializeField] private AchievementStatistic _startedByUserStatistic;
	
	
	[SerializeField, Space(16f)] private float			_entryRadius = 2f;
	[SerializeField] private float						_maxUserCount = 100f;
	
	/// <summary>
	/// The default of -1 makes DurationEndless true. _npcDuration has no getter and is read only
	/// through HoldsNPC and GetNPCDuration.
	/// </summary>
	[SerializeField] private float	_activityDuration = -1f;
	[SerializeField] private float	_npcDuration = -1f;

	public string	Name 		{ get { return _name; } }
	public float	EntryRadius 		{ get { return _entryRadius; } }
	public float	MaxUserCount 		{ get { return _maxUserCount; } }
	public bool		RelaxingType 		{ get { return _relaxingType; } }
	public float	ActivityDuration 		{ get { return _activityDuration; } }
	public HatTypeSettings[]	HatsRequired 		{ get { return _hatsRequired; } }
	public IslandNPCSettings[]	AllowedNPCs 		{ get { return _allowedNPCs; } }
	public EntryMethod		EntryType 		{ get { return _entryType; } }
	public Tween_Base 		OverrideBehaviour 		{ get { return _overrideBehaviour; } }
	public Tween_Base 		OverrideGrabbedBehaviour 		{ get { return _overrideGrabbedBehaviour; } }
	public string 	NPCAnimTrigger 		{ get { return _npcAnimTrigger; } }
	public string 	NPCAnimBoolean 		{ get { return _npcAnimBoolean; } }

	
	
	public AchievementStatistic	StartedActivated 		{ get { return _startedStatistic; } }
	public AchievementStatistic	StartedByUserStatistic 		{ get { return _startedByUserStatistic; } }


	public bool DurationEndless()
	{
		if(_activityDuration <= 0)
		{
			return true;
		}
		
		return false;
	}

	public bool HoldsNPC()
	{
		if(_npcDuration <= 0)
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Picks a random time from 70% to 140% of _npcDuration, so 10 gives a value between 7 and 14.
	/// </summary>
	public float GetNPCDuration()
	{
		return Random.Range(_npcDuration * 0.7f, _npcDuration * 1.4f);
	}

	/// <summary>
	/// Selects how the activity is entered; new assets default to Radius.
	/// </summary>
	public enum EntryMethod
	{
		Radius,
		Location
	}


}
