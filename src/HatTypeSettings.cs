/*
 * Describes one hat type as an editor-made asset. It holds the hat's model, an optional hand item
 * and preferred activity, optional particle and trail effects, and two statistics tied to placing
 * the hat. Every field is exposed read-only, so all values come from the asset's serialized data.
 */
using UnityEngine;


[CreateAssetMenu(menuName = "Island/HatTypeSettings")]
public class HatTypeSettings : ScriptableObject
{
	[SerializeField] private string 				_name;

	[Header("Hat Model")]
	[SerializeField] private GameObject				_hatDefault = null;
	
	[Header("Optional Activity stuff")]
	[SerializeField] private GameObject				_handItem;
	[SerializeField] private IslandActivitySettings	_prefferedActivity;

	[Header("Optional FX")]
	[SerializeField] private ParticleSystem			_particleSystem;
	[SerializeField] private TrailRenderer			_trailRenderer;
	
	[Header("Achievements")]
	[SerializeField] private AchievementStatistic	_placedStatistic;
	[SerializeField] private AchievementStatistic	_placedByUserStatistic;

	public string 					Name  { get { return _name; } }
	public GameObject				HatDefault   	{ get { return _hatDefault; } }
	public GameObject				HandItem   		{ get { return _handItem; } }
	public IslandActivitySettings	PrefferedActivity	{ get { return _prefferedActivity; } }
	
	public ParticleSystem			Particles			 { get { return _particleSystem; } }
	public TrailRenderer			Trail			 { get { return _trailRenderer; } }
	
	public AchievementStatistic	PlacedStatistic { get { return _placedStatistic; } }
	public AchievementStatistic	PlacedByUserStatistic { get { return _placedByUserStatistic; } }
}
