/*
 * Stores string names for an NPC's sounds, grouped in the inspector into reaction, conversation,
 * distress and greeting lines plus a footstep name. Each name is exposed read-only.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "NPC/NPC_AudioSettings")]
public class NPCAudioSettings : ScriptableObject
{
	[SerializeField,Header("VoiceLines")] private string _winning;
	[SerializeField] private string _losing;
	[SerializeField] private string _cheering;
	[SerializeField] private string _fistPumping;
	[SerializeField] private string _shrugging;
	[SerializeField] private string _disappointed;

	[SerializeField, Space(10f)] private string _listening;
	[SerializeField] private string _talking;

	[SerializeField, Space(10f)] private string _falling;
	[SerializeField] private string _panicking;
	[SerializeField] private string _suffering;

	[SerializeField, Space(10f)] private string _waving;
	[SerializeField] private string _poked;

	/// <summary>
	/// The only name with a default in code; the others start unset.
	/// </summary>
	[SerializeField] private string _footstep = "Footstep";

	public string Footstep	{ get { return _footstep; } }
	public string Winning	{ get { return _winning; } }
	public string Losing	{ get { return _losing; } }
	public string Cheering	{ get { return _cheering; } }
	public string FistPumping	{ get { return _fistPumping; } }
	public string Shrugging	{ get { return _shrugging; } }
	public string Disappointed	{ get { return _disappointed; } }
	public string Listening	{ get { return _listening; } }
	public string Talking	{ get { return _talking; } }
	public string Falling	{ get { return _falling; } }
	public string Panicking	{ get { return _panicking; } }
	public string Suffering	{ get { return _suffering; } }
	public string Waving	{ get { return _waving; } }
	public string Poked		{ get { return _poked; } }
}
