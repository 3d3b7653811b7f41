/*
 * Holds an integer counter asset that conditions watch. Setting Value to a different number raises
 * OnUpdated, OnEnable restores the start value through that setter, and Serialize and Deserialize
 * store the number as text.
 */
using System;
using UnityEngine;

[CreateAssetMenu(menuName = "App/AchievementStatistic")]
public class AchievementStatistic : ScriptableObject, IAchievementSerializable
{
	
	[SerializeField] protected int	_startValue;
	private int 				_value;
	
	[SerializeField] protected bool _isPersistent = true;

	
	public event Action<AchievementStatistic>	OnUpdated;
	
	public int	Value			
	{ 
		get { return this._value; } 
		set 
		{ 
			if (this._value != value)
			{
				this._value = Mathf.Clamp( value, Int32.MinValue, Int32.MaxValue );
			
				if (this.OnUpdated != null)
					this.OnUpdated( this );
			}
		} 
	}

	public bool IsPersistent { get { return _isPersistent; } }
	
	private void OnEnable ()
	{
		Value = _startValue;
	}



	public string GetID ()
	{
		return this.name;
	}
	
	public string Serialize()
	{
		return _value.ToString();
	}
		
	public void Deserialize (string serialized )
	{
		// Writes the field directly, so loading raises no OnUpdated and watching achievements are
		// not re-checked.
		_value = int.Parse( serialized );
	}

	
}
