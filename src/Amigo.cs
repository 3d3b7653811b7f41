/*
 * Drives one placed character: wires its world-space buttons to the game flow, plays sounds with
 * matching animator triggers, and returns to idle afterwards. Each behaviour stores its sound
 * length in _stateDuration; the next Update clears _idle and starts a coroutine that waits that
 * long, resets the animation and look-at target, and restores both flags. Setup must run before
 * any button or behaviour is used, since it supplies the flow, AR layer and audio source.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Amigo : MonoBehaviour
{
	#region Members
	[SerializeField]
	private Animator _animator;
	
	[SerializeField]
	private Transform _root;
	public Transform Root { get { return _root; } }

	[SerializeField]
	private SpriteRenderer _resizeFrame;
	public SpriteRenderer ResizeFrame { get { return _resizeFrame; } }

	[SerializeField]
	private Button _faceUserButton;

	[SerializeField]
	private Button _deleteButton;

	[SerializeField]
	private Button _adjustButton;

	[SerializeField]
	private Canvas _canvas;

	[SerializeField]
	private GameObject _hoveredOutline;

	[SerializeField]
	private GameObject _grabbedOutline;

    [SerializeField]
    private GameObject _cube;

	[SerializeField]
	private float _pitch;

	[SerializeField]
	private BoxCollider _hitBox;
	public BoxCollider HitBox { get { return _hitBox; } }
	
	public enum AmigoBehaviour
	{
		Idle = 1,
		MakingNoise = 2,
		Laughing = 3,
		Parroting = 4
	}

	private enum Animations
	{
		Idle = 0,
		Laugh = 1,
		Talk = 2,
		MakeNoise = 3
	}

	private AmigoGameFlow _flow;
	private ARLayer _arTech;
	/// <summary>
	/// -1 means no behaviour is running; any other value is the current behaviour's length in
	/// seconds and blocks new behaviours.
	/// </summary>
	private float _stateDuration = -1f;
	/// <summary>
	/// False from the frame a countdown starts until it finishes, so only one countdown runs at a
	/// time.
	/// </summary>
	private bool _idle = true;
	public bool IsIdle { get { return _idle; } }
	private AudioSource _audioSource;
	
	#endregion

	#region Setup
	public void Setup(AmigoGameFlow flow, ARLayer arTech)
	{
		_flow = flow;
		_arTech = arTech;
		_canvas.worldCamera = _arTech.UserCamera;
		_faceUserButton.onClick.AddListener(LookAtUser);
		_deleteButton.onClick.AddListener(CleanUp);
		_adjustButton.onClick.AddListener(SwitchPlacementControl);
		// Init audio
		_audioSource = GetComponent<AudioSource>();
		// Overwrites the inspector value; SayHello and pitched DoParrot reuse it.
		_pitch = 1.65f;
		_audioSource.pitch = _pitch;
	}

	/// <summary>
	/// Sent when the mouse button is pressed down on a GUIElement or Collider (downward travel).
	/// </summary>
	private void OnMouseDown()
	{
		Debug.Log("You touched me!");
	}
	#endregion

	#region Responses
	/// <summary>
	/// Update is called every frame, if the MonoBehaviour is enabled.
	/// </summary>
	private void Update()
	{
		// Behaviours only set the duration, and the countdown starts here on the next frame.
		if(_stateDuration > -1 && _idle)
		{
			_idle = false;
			StartCoroutine(GoBackToIdle());
		}
	}

	/// <summary>
	/// Wait for the current state duration then return to idle.
	/// </summary>
	private IEnumerator GoBackToIdle()
	{
		yield return new WaitForSeconds(_stateDuration);
		// Clears any look-at target set by DoParrot or WaitAndReact.
		GetComponentInParent<AmigoLookAt>().Target = null;
		Animate(Animations.Idle);
		_stateDuration = -1;
		_idle = true;
	}
	#endregion


	
	#region Animation
	// Trigger the given Amigo animation
	private void Animate(Animations animation)
	{
		switch(animation)
		{
			case Animations.Idle:
				_animator.SetTrigger("tReset");
				break;
			case Animations.Laugh:
				_animator.SetTrigger("tLaugh");
				break;
			case Animations.Talk:
				_animator.SetTrigger("tTalk");
				break;
			case Animations.MakeNoise:
				_animator.SetTrigger("tMakeNoise");
				break;
		}
	}

	public void ShowOutline(bool grabbed)
	{
		_hoveredOutline.SetActive(true);
		_grabbedOutline.SetActive(grabbed);
        // Also hides _cube, which HideOutline does not show again.
        _cube.SetActive(false);
	}

	public void HideOutline()
	{
		_hoveredOutline.SetActive(false);
		_grabbedOutline.SetActive(false);
	}

	#region UIEvents
	public void LookAtUser()
	{
		transform.LookAt(_arTech.UserCamera.transform.position);
	}

	public void CleanUp()
	{
		_flow.CleanUp(this);
	}

	public void SwitchPlacementControl()
	{
		// Toggles between releasing this character and taking control of it.
		if(_flow.ControllingAmigo == this)
		{
			_flow.ReleaseAmigo();
		}
		else
		{
			_flow.ControlAmigo(this, true, false);
		}
	}
	#endregion
	

	#endregion

	#region Behaviours
	public void SayHello()
	{
		if(_stateDuration > -1)
			return;
		Debug.Log("Hello amigo!");
		var audio = AudioController.Play("AmigoGreet", transform.position, transform);
		audio.pitch = _pitch;
		Animate(Animations.Talk);
		_stateDuration = audio.clipLength / audio.pitch;
	}
	
	public void DoParrot(AudioClip recordedAudio, Transform targetTransform, bool pitch = false)
	{
		if(_stateDuration > -1)
			return;
		_audioSource.clip = recordedAudio;
		// Unpitched playback resets the source to normal speed, undoing any earlier pitched call.
		if(pitch) _audioSource.pitch = _pitch;
		else _audioSource.pitch = 1;
		_stateDuration = _audioSource.clip.length / _audioSource.pitch;
		_audioSource.Play();
		Animate(Animations.Talk);
		GetComponentInParent<AmigoLookAt>().Target = targetTransform;
	}
	
	public void DoLaugh()
	{
		if(_stateDuration > -1)
			return;
		var audio = AudioController.Play("AmigoLaughBaby", transform.position, transform);
		Animate(Animations.Laugh);
		_stateDuration = audio.clipLength;
	}

	public void DoNoise()
	{
		if(_stateDuration > -1)
			return;
		var audio = AudioController.Play("AmigoNoise", transform.position, transform);
		Animate(Animations.MakeNoise);
		_stateDuration = audio.clipLength;
	}
	#endregion
	
	public IEnumerator WaitAndReact(float waitTime, Transform targetTransform, System.Action DoAfter = null)
	{
		GetComponentInParent<AmigoLookAt>().Target = targetTransform;
		// -999 waits a random 1 to 2.5 seconds; any other negative -n waits a random n+1 to n+2
		// seconds, so -3 gives 4 to 5.
		if(waitTime == -999)
		{
			waitTime = Random.Range(1.0f, 2.5f);
		}
		else if(waitTime < 0)
		{
			waitTime *= -1;
			waitTime = Random.Range(waitTime + 1.0f, waitTime + 2.0f);
		}
		yield return new WaitForSeconds(waitTime);
		// This method never clears the look-at target it set.
		if(DoAfter != null)
			DoAfter();			
		else
			Debug.Log("I just did nothing!");
	}
}
