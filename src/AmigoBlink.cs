/*
 * Animates blinking on a set of eye sprites. Awake records each eye's starting sprite, and
 * OnEnable starts a coroutine that waits, steps every eye through the blink sprites, holds, steps
 * back, restores the recorded sprites and then starts the next cycle. The handle of the current
 * cycle is kept so that enabling and disabling can stop it.
 */
using System;
using System.Collections;
using Temple.Extensions;
using UnityEngine;

public class AmigoBlink : MonoBehaviour
{
	/// <summary>
	/// Keeps an eye's renderer and mask on the same sprite, so the mask shape follows the eyelid
	/// frames. Setup must run before the first blink ends, because the closing step restores
	/// StartSprite.
	/// </summary>
	[Serializable]
	public class AmigoEye
	{
		[SerializeField]
		SpriteRenderer _spriteRenderer;
		[SerializeField]
		SpriteMask _spriteMask;

		public Sprite StartSprite { get => _startSprite; set => _startSprite = value; }

		Sprite _startSprite;

		public void Setup()
		{
			_startSprite = _spriteRenderer.sprite;
		}

		public void SetSprite(Sprite sprite)
		{
			_spriteRenderer.sprite = _spriteMask.sprite = sprite;
		}
	}

	[SerializeField]
	AmigoEye[] _eyes;

	[SerializeField]
	Sprite[] _blinkSprites;

	Coroutine _blinkCoroutine;

	/// <summary>
	/// Both ranges are read through RandomRange, using x and y as the bounds.
	/// </summary>
	Vector2 _blinkDelayRange = new Vector2(0.1f, 5);
	Vector2 _blinkDurationRange = new Vector2(0.15f, 0.3f);
	float _frameDuration = 0.033f;

	void Awake()
    {
        foreach (var item in _eyes)
		{
			item.Setup();
		}
    }

	void OnEnable()
	{
		// Stops a cycle that is still running before starting a new one, so two cycles never drive
		// the same eyes.
		if(_blinkCoroutine != null)	StopCoroutine(_blinkCoroutine);
		_blinkCoroutine = StartCoroutine(BlinkCoroutine());
	}

    void OnDisable()
    {
        if(_blinkCoroutine != null) StopCoroutine(_blinkCoroutine);
    }

    IEnumerator BlinkCoroutine()
	{
		yield return new WaitForSeconds(_blinkDelayRange.RandomRange());

		for (int i = 0; i < _blinkSprites.Length; i++)
		{
			foreach (var item in _eyes)
			{
				item.SetSprite(_blinkSprites[i]);
			}
			yield return new WaitForSeconds(_frameDuration);
		}
		yield return new WaitForSeconds(_blinkDurationRange.RandomRange());

		// Counts down to index 1 only. Frame 0 is skipped on the way back because the start
		// sprites are restored next. For example, four sprites play as 0,1,2,3, hold, then 3,2,1.
		for (int i = _blinkSprites.Length - 1; i > 0; i--)
		{
			foreach (var item in _eyes)
			{
				item.SetSprite(_blinkSprites[i]);
			}
			yield return new WaitForSeconds(_frameDuration);
		}

		foreach (var item in _eyes)
		{
			item.SetSprite(item.StartSprite);
		}

		// Each cycle starts its successor and stores that handle, so OnDisable always stops the
		// cycle that is current.
		_blinkCoroutine = StartCoroutine(BlinkCoroutine());
	}
}
