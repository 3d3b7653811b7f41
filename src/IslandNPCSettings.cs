/*
 * Holds one NPC type's settings as an asset. It covers the model prefab, an optional material and
 * animator controller, references to vertical and audio settings assets, a colour code, a shadow
 * scale, wearable slots, agent speed and foot offset. All values are read-only at runtime, with
 * the defaults below applying to new assets.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "NPC/NPC_Settings")]
public class IslandNPCSettings : ScriptableObject
{
	[SerializeField] private string 				_name;
	[SerializeField] private GameObject				_modelPrefab;
	
	[SerializeField] private Material				_materialOverride;
	[SerializeField] private RuntimeAnimatorController		_animatorControllerOverride;

	[SerializeField] private VerticalSettings			_verticalSettings;
	[SerializeField] private NPCAudioSettings			_audioSettings;
	
	/// <summary>
	/// Defaults to red at 60% alpha.
	/// </summary>
	[SerializeField] private Color					_colorCode = new Color(1f,0f,0f,.6f);
	
	
	[SerializeField] private float					_shadowScaler = 1f;
	
	/// <summary>
	/// New assets start with three wearable slots holding default elements.
	/// </summary>
	[SerializeField] private WearableSettings[] 	_wearableSettings = new WearableSettings[3];

	[SerializeField] private float					_agentSpeed = 3.5f;

	[SerializeField] private float _footDistanceFromFloor = 0.1f;
	
	
	public Color ColorCode { get { return _colorCode; } }

	
	public string	Name 		{ get { return _name; } }
	public GameObject	ModelPrefab		{ get { return _modelPrefab; } }
	public Material	MaterialOverride		{ get { return _materialOverride; } }
	public RuntimeAnimatorController	AnimatorControllerOverride		{ get { return _animatorControllerOverride; } }
	public float	ShadowScaler		{ get { return _shadowScaler; } }
	public WearableSettings[]	WearableSettings 		{ get { return _wearableSettings; } }
	public VerticalSettings	VerticalSettings		{ get { return _verticalSettings; } }
	public float AgentSpeed { get { return _agentSpeed; } }
	public float FootDistanceFromFloor { get { return _footDistanceFromFloor; } }
	public NPCAudioSettings AudioSettings { get { return _audioSettings; } }
}
