/*
 * Keeps a shadow object on the surface beneath its parent while sticking is on, by raycasting down
 * each frame against islands first and water second. Awake caches the parent and renderer and
 * disables the component when sticking is off. StickToGround switches the mode at runtime.
 */
using DG.Tweening;
using UnityEngine;

public class Shadow : MonoBehaviour
{
	[SerializeField] private LayerMask _groundLayer;
	[SerializeField] private bool	_stickToGround;
	
	private Renderer _renderer;
	private Transform _parent;
	
	private void Awake()
	{
		if(transform.parent != null)
		{
			_parent = transform.parent;
		}

		if (!_stickToGround)
		{
			enabled = false;
		}

		_renderer = GetComponent<Renderer>();
	}


	private void Update()
	{
		if(_stickToGround)
		{
			FixToGround();
		}
		else
		{
			enabled = false;
		}
	}

	public void StickToGround(bool enabled)
	{
		_stickToGround = enabled;
		this.enabled = enabled;
		
		// Turning off kills and completes tweens keyed to this component and returns the shadow to
		// its local origin. Turning on snaps the shadow to the ground at once instead of waiting
		// for Update.
		if (!enabled)
		{
			DOTween.Kill(this, true);
			transform.localPosition = Vector3.zero;
		}
		else 
		{
			FixToGround();
		}
	}

	public void SetVisible(bool enabled)
	{
		_renderer.enabled = enabled;
	}

	public void FixToGround()
	{
		// The ray starts 5 units above this position; if neither surface is hit, the shadow sits
		// at this position unchanged.
		Vector3 pos = _parent != null ? _parent.position : transform.position;

		RayCastResult	result;
		result = MonoSingleton<RaycastControl>.Instance.CheckIfAboveIsland( pos + Vector3.up*5f, Vector3.down );
		if (!result.TargetHit)
			result = MonoSingleton<RaycastControl>.Instance.CheckIfAboveWater( pos + Vector3.up*5f, Vector3.down );
		
		if (result.TargetHit)
		{
			pos = result.Point;
		}
			
		transform.position = pos;
	}
}
