/*
 * Spins a group of unicorns and bobs each one on a phase-shifted sine wave every frame. A click on
 * any unicorn adds a temporary boost that speeds up the spin and bob, raises the bob and tilts the
 * unicorns.
 */
using DG.Tweening;
using UnityEngine;

public class UnicornGoRound : MonoBehaviour
{
	[SerializeField]
	private Transform _unicornGroup;
	[SerializeField]
	private Transform[] _unicorns;
	[SerializeField]
	private Interactable[] _unicornInteractables;

	[SerializeField]
	private float _offset;
	[SerializeField]
	private float _frequency = 1;
	[SerializeField]
	private float _amplitude = 3;
	[SerializeField]
	private Vector3 _rotation = new Vector3(0, 60, 0);

	private float _boost = 0;
	private float _time = 0;

	[SerializeField]
	[Header("OnClick")]
	private float _boostRotation = 5.0f;
	[SerializeField]
	private float _boostFrequency = 0.2f;
	[SerializeField]
	private float _boostAmplitude = 0.5f;
	[SerializeField]
	private float _boostInDuration = 1f;
	[SerializeField]
	private float _boostOutDuration = 3f;

	private void Awake()
	{
		foreach (var interactable in _unicornInteractables)
		{
			interactable.OnClicked += OnClicked;
		}

		UpdateUnicorns();
	}

	private void OnClicked()
	{
		DOTween.Kill(this);

		Sequence s = DOTween.Sequence();
		s.SetId(this);

		// Ramps from the current value, so clicks stack: a click at 0.6 climbs to 1.6 before
		// easing back to zero.
		float newBoost = _boost + 1;
		s.Append(DOVirtual.Float(_boost, newBoost, _boostInDuration, x =>
		{
			_boost = x;
		}).SetEase(Ease.OutSine));

		s.Append(DOVirtual.Float(newBoost, 0, _boostOutDuration, x =>
		{
			_boost = x;
		}).SetEase(Ease.InOutSine));
	}

	private void Update()
	{
		UpdateUnicorns();
	}

	private void UpdateUnicorns()
	{
		// Spin speed is _rotation times (1 + boost × _boostRotation) degrees per second; with the
		// defaults and a boost of 1 that is 360 on y.
		_unicornGroup.Rotate((_rotation + (_rotation * (_boost * _boostRotation))) * Time.deltaTime);

		float amplitude = _amplitude + (_boost * _boostAmplitude);
		float frequency = _frequency + (_boost * _boostFrequency);
		// Phase is accumulated rather than taken from total time, so a changing frequency speeds
		// the wave without making it jump.
		_time += Time.deltaTime * frequency;

		for (int i = 0; i < _unicorns.Length; i++)
		{
			Vector3 pos = _unicorns[i].localPosition;
			// Height runs from 0 to twice the amplitude, which is 0 to 6 with the defaults.
			pos.y = Mathf.Sin(i * _offset + _time) * amplitude + amplitude;
			_unicorns[i].localPosition = pos;

			Vector3 rot = _unicorns[i].localEulerAngles;
			rot.z = Mathf.Clamp(_boost * 15, 0, 75);
			_unicorns[i].localEulerAngles = rot;
		}
	}
}
