/*
 * Defines an achievement asset that unlocks either by a manual Achieve call or, when it has
 * statistic conditions, by watching those statistics. OnEnable resets both flags and subscribes to
 * each condition's statistic. Every statistic update raises OnStatisticUpdated and re-checks the
 * averaged progress; reaching 1 calls SetAchieved, which stamps the time and raises OnUpdated and
 * then OnAchieved. Serialize and Deserialize turn the state into "key|value|" text and back.
 * Subclasses can extend the saved entries through the two virtual dictionary methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

[CreateAssetMenu(menuName = "App/Achievement")]
public class Achievement : ScriptableObject, IAchievementSerializable
{
	
	[SerializeField] private string								_name;
	[SerializeField] private string								_hint;
	/// <summary>
	/// Conditions that drive this achievement: OnEnable watches each one's statistic, and a
	/// non-empty array makes Achieve refuse. The attribute keeps data saved under the earlier field
	/// name.
	/// </summary>
	[SerializeField, UnityEngine.Serialization.FormerlySerializedAs("_parameterConditions")] private AchievementStatisticCondition[]	_statisticConditions;


	public event Action<Achievement>	OnUpdated;
	public event Action<Achievement>	OnStatisticUpdated;
	
	public event Action<Achievement>	OnAchieved;
	
	public bool		IsAchieved				{get; private set; }
	public bool		IsNew					{get; private set; }
	public System.DateTime AchievedDateTime	{get; private set; }

	/// <summary>
	/// Falls back to the asset's own name when no display name is set.
	/// </summary>
	public string	Name				{ get { return string.IsNullOrEmpty( _name ) ? name : _name;	} }
	public string	Hint				{ get { return _hint;	} }

	public AchievementStatisticCondition[]	StatisticConditions	{ get { return _statisticConditions; }}
	
	/// <summary>
	/// Sums every TargetValue. ConditionsCompleted below sums the values capped at each target, so
	/// targets 10 and 5 with statistic values 12 and 2 give 12 of 15. Both return 0 when there are
	/// no conditions.
	/// </summary>
	public int 	ConditionsTotal		{ get { 
			int sum = 0;
			if (_statisticConditions != null)
			{
				for (int i = _statisticConditions.Length - 1; i >= 0; i--)
				{
					sum += _statisticConditions[i].TargetValue;
				}
			}
			return sum;	}
	}
	
	public int 	ConditionsCompleted		{ get { 
			int sum = 0;
			if (_statisticConditions != null)
			{
				for (int i = _statisticConditions.Length - 1; i >= 0; i--)
				{
					sum += _statisticConditions[i].Value;
				}
			}
			return sum;	}
	}
	public bool	HasConditions		{ get { return _statisticConditions != null && _statisticConditions.Length > 0 ; } }

	/// <summary>
	/// Averages each condition's clamped progress rather than the summed values, so progress 1.0
	/// and 0.5 give 0.75. An achieved achievement reports 1 whatever its statistics say, and a null
	/// or empty array gives 0.
	/// </summary>
	public float PercentCompleted	{ get {
		
			if (IsAchieved)
				return 1.0f;

			float fPercent = 0.0f;
			if (_statisticConditions != null)
			{
				for (int i = _statisticConditions.Length - 1; i >= 0; i--)
				{
					fPercent += _statisticConditions[i].Progress;
				}

				// The guard also keeps an empty array from being divided by zero length.
				if (fPercent > 0.0f)
					fPercent /= _statisticConditions.Length;
			}
			
			return Mathf.Clamp01( fPercent );
		} 
	}
	
	/// <summary>
	/// Clears both flags and notifies OnUpdated; AchievedDateTime keeps its last value.
	/// </summary>
	virtual public void Reset () 
	{	
		this.IsNew 		= false;
		this.IsAchieved = false;

		if (this.OnUpdated != null)
		{
			this.OnUpdated( this );
		}
	}
	
	/// <summary>
	/// Manual unlock for achievements without conditions. A second call after unlocking does
	/// nothing, so OnAchieved fires once per unlock.
	/// </summary>
	public void Achieve()
	{
		if (_statisticConditions != null && _statisticConditions.Length > 0)
		{
			// achievements with statistic conditions are achieved by their statistics only
			Debug.LogWarning( "not allowed to achieve an achievment if there are statistic conditions! (" +name+ ")");
			return;
		}

		if (!this.IsAchieved)
			SetAchieved();
	}
	
	
	/// <summary>
	/// Clears IsNew only on an achieved, new achievement, and raises OnUpdated only when that flag
	/// really changes.
	/// </summary>
	public void MarkAsOld()
	{
		if (this.IsAchieved && this.IsNew)
		{
			this.IsNew = false;
			
			if (this.OnUpdated != null)
			{
				this.OnUpdated( this );
			}
		}
	}

	
	/// <summary>
	/// Every load starts unachieved, and saved state returns only through Deserialize. Subscribing
	/// to each non-null statistic routes its updates to achievementParameter_OnUpdated.
	/// </summary>
	virtual protected void OnEnable ()
	{	
		// reset
		this.IsAchieved = false;
		this.IsNew		= false;

		// check conditions
		if (_statisticConditions != null)
		{
			for (int i = 0; i < _statisticConditions.Length; i++)
			{
				if (_statisticConditions[i].Statistic != null)
				{
					// listen to specified parameters
					_statisticConditions[i].Statistic.OnUpdated += achievementParameter_OnUpdated;
				}
			}
		}
	}
	
	/// <summary>
	/// Unsubscribes from the same statistics that OnEnable registered with, then drops all
	/// listeners and clears the fields.
	/// </summary>
	virtual protected void OnDestroy()
	{
		// unregister from parameters
		if (_statisticConditions != null)
		{
			for (int i = 0; i < _statisticConditions.Length; i++)
			{
				if (_statisticConditions[i].Statistic != null)
				{
					// stop listening to data
					_statisticConditions[i].Statistic.OnUpdated -= achievementParameter_OnUpdated;
				}
			}
		}

		
		this.OnUpdated 					= null;
		this.OnStatisticUpdated 		= null;
		this.OnAchieved 				= null;

		
		_name				= null;
		_hint				= null;
		_statisticConditions		= null;
	}

	/// <summary>
	/// Listeners hear OnStatisticUpdated first. The unlock happens only when the averaged progress
	/// reaches 1, which needs every condition's progress to be 1.
	/// </summary>
	private void achievementParameter_OnUpdated (AchievementStatistic parameter)
	{
		// some conditions changed, grab parameter values and check if we have achieved now
		
		if (this.OnStatisticUpdated != null)
		{
			this.OnStatisticUpdated( this );
		}
		
		if (!IsAchieved && PercentCompleted >= 1.0f)
		{
			SetAchieved();
		}
	}
	
	/// <summary>
	/// Flags and the UTC timestamp are set before the events are raised, so handlers read the final
	/// state; OnUpdated fires before OnAchieved.
	/// </summary>
	private void SetAchieved()
	{
		this.IsAchieved = true;
		this.IsNew		= true;
		this.AchievedDateTime	= System.DateTime.UtcNow;
		
		if (this.OnUpdated != null)
		{
			this.OnUpdated( this );
		}
		
		if (this.OnAchieved != null)
		{
			this.OnAchieved( this );
		}

		if (this.IsAchieved)
			Debug.LogWarning(name + " achieved, yeah!");
	}
	

	/// <summary>
	/// Returns the asset name, not the display Name.
	/// </summary>
	virtual public string GetID()
	{
		return this.name;
	}
	

	/// <summary>
	/// Writes each pair as key|value|, for example IsAchieved|True|IsNew|False|AchievedDateTime|…|.
	/// Deserialize reverses this by splitting on the same separator.
	/// </summary>
	public string 	Serialize()
	{
		//	 generate a dictionary with key/value pairs which should be saved inside the data text.  
		Dictionary<String,String> dict = ConstructDictForSerialization();
		
		// create data text (format: key|value|)
		string format		= "{0}|";
		System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();
		foreach( KeyValuePair<String,String> node in dict )
		{
			strBuilder.AppendFormat( format, node.Key );
			strBuilder.AppendFormat( format, node.Value );
		}
		
		return strBuilder.ToString();
	}

	public void 	Deserialize( string serialized )
	{
		//	split the data in "key<->value" pairs
		string[] nodeArray = serialized.Split( new char[] { '|' }, System.StringSplitOptions.RemoveEmptyEntries );

		//	construct a new dictionary out of the data
		Dictionary<String,String> dict = new Dictionary<String, String>();
		// Only an even count of pieces forms complete pairs; otherwise the dictionary stays empty
		// and OnDeserialized changes nothing. A repeated key makes Add throw.
		if (nodeArray.Length%2 == 0)
		{
			for (int n=0;n<nodeArray.Length;n+=2)
			{
				// store a value element for the given key
				dict.Add(nodeArray[n], nodeArray[n+1]);
			}
		}
		
		
		//	deserialize the values
		OnDeserialized( dict );
	}


	/// <summary>
	/// Subclasses override this to add their own entries and read them back in OnDeserialized.
	/// </summary>
	virtual protected Dictionary<String,String> ConstructDictForSerialization()
	{
		//	create a safe dictionary for key/value rows
		Dictionary<String,String> dict = new Dictionary<String, String>();
		
		// store achievement information, that are independent of config file!
		dict.Add("IsAchieved", this.IsAchieved.ToString() );
		dict.Add("IsNew", this.IsNew.ToString() );
		// The round-trip format with invariant culture does not depend on the device locale, and
		// OnDeserialized parses it with RoundtripKind so the UTC kind is kept.
		dict.Add("AchievedDateTime", this.AchievedDateTime.ToString( "o", System.Globalization.CultureInfo.InvariantCulture ) );
		
		//	return the completely filled dictionary
		return dict;
	}
	
	/// <summary>
	/// Missing keys leave the current values in place; a malformed value makes bool.Parse or
	/// DateTime.Parse throw.
	/// </summary>
	virtual protected void OnDeserialized ( Dictionary<String,String> dict )
	{
		string val = null;
		
		if (dict.TryGetValue("IsAchieved", out val ) )
		{
			this.IsAchieved = bool.Parse( val );
		}

		if (dict.TryGetValue("IsNew", out val ) )
		{
			this.IsNew = bool.Parse( val );
		}

		if (dict.TryGetValue("AchievedDateTime", out val ) )
		{
			this.AchievedDateTime = System.DateTime.Parse( val, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.RoundtripKind );
		}
	}
	
}
