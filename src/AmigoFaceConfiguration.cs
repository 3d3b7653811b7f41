/*
 * Holds one face preset as a ScriptableObject asset that can be made from the Create menu. It
 * stores the sprite for each face part, where the left-side parts, nose and mouth sit, how far the
 * irises may move, whether the eyes may cross, and whether the eye whites show. All of it is read
 * through get-only properties: AmigoFaceSetter copies it onto the face renderers and passes the
 * look limits to AmigoLookAt. Right-side positions are not stored, and in the editor an empty
 * right-hand sprite is filled from its left counterpart.
 */
using UnityEngine;
using UnityEngine.UI;
using RR.Extensions;

[CreateAssetMenu]
public class AmigoFaceConfiguration : ScriptableObject
{
	[Header("Sprites")]
	[SerializeField] private Sprite _leftEyeSprite;
	[SerializeField] private Sprite _rightEyeSprite;
	[Space]
	[SerializeField] private Sprite _leftIrisSprite;
	[SerializeField] private Sprite _rightIrisSprite;
	[Space]
	[SerializeField]private Sprite _leftBlushSprite;
	[SerializeField]private Sprite _rightBlushSprite;
	[Space]
	[SerializeField]private Sprite _leftEyeBrowSprite;
	[SerializeField]private Sprite _rightEyeBrowSprite;
	[Space]
	[SerializeField]private Sprite _noseSprite;
	[SerializeField]private Sprite _mouthSprite;

	[Header("LookAt")]
	[SerializeField] private Vector2 _irisClampHorizontal = new Vector2(-.1f, .1f);
	[SerializeField] private Vector2 _irisClampVertical = new Vector2(-.1f, .1f);
	[SerializeField] private bool _canCrossEyes = true;
	[SerializeField] private bool _showEyeWhites = true;

	[Header("Positions (use Left)")]
	[SerializeField] private Vector3 _eyePosition = new Vector3(-.35f, .08f, .11f);
	[SerializeField] private Vector3 _blushPosition = new Vector3(-.46f, -.025f, .085f);
	[SerializeField] private Vector3 _eyeBrowPosition = new Vector3(-.32f, .28f, .1f);
	[SerializeField] private Vector3 _nosePosition = new Vector3(0f, -.033f, .173f);
	[SerializeField] private Vector3 _mouthPosition = new Vector3(-.08f, -.215f, .066f);

	public Vector2 IrisClampHorizontal { get { return _irisClampHorizontal; } }
	public Vector2 IrisClampVertical { get { return _irisClampVertical; } }
	public bool CanCrossEyes { get { return _canCrossEyes; } }
	/// <summary>
	/// Exposes _showEyeWhites; the setter uses it to enable or disable both eye-white renderers,
	/// and the masks and irises are not toggled by it.
	/// </summary>
	public bool EyesEnabled { get { return _showEyeWhites; } }
	public Sprite LeftEyeSprite { get { return _leftEyeSprite; } }
	public Sprite RightEyeSprite { get { return _rightEyeSprite; } }
	public Sprite LeftIrisSprite { get { return _leftIrisSprite; } }
	public Sprite RightIrisSprite { get { return _rightIrisSprite; } }
	public Sprite LeftBlushSprite { get { return _leftBlushSprite; } }
	public Sprite RightBlushSprite { get { return _rightBlushSprite; } }
	public Sprite LeftEyeBrowSprite { get { return _leftEyeBrowSprite; } }
	public Sprite RightEyeBrowSprite { get { return _rightEyeBrowSprite; } }
	public Sprite NoseSprite { get { return _noseSprite; } }
	public Sprite MouthSprite { get { return _mouthSprite; } }
	public Vector3 EyePosition { get { return _eyePosition; } }
	public Vector3 BlushPosition { get { return _blushPosition; } }
	public Vector3 EyeBrowPosition { get { return _eyeBrowPosition; } }
	public Vector3 NosePosition { get { return _nosePosition; } }
	public Vector3 MouthPosition { get { return _mouthPosition; } }

	/// <summary>
	/// Runs in the editor when values change: for each left/right pair it copies the left sprite
	/// into an empty right slot, so a symmetric face needs only left sprites. A right sprite that
	/// is already set is kept, and the nose and mouth have no pair.
	/// </summary>
	void OnValidate()
	{
		if (_leftEyeSprite != null && _rightEyeSprite == null)
		{
			_rightEyeSprite = _leftEyeSprite;
		}
		if (_leftIrisSprite != null && _rightIrisSprite == null)
		{
			_rightIrisSprite = _leftIrisSprite;
		}
		if (_leftBlushSprite != null && _rightBlushSprite == null)
		{
			_rightBlushSprite = _leftBlushSprite;
		}
		if (_leftEyeBrowSprite != null && _rightEyeBrowSprite == null)
		{
			_rightEyeBrowSprite = _leftEyeBrowSprite;
		}
	}
}
