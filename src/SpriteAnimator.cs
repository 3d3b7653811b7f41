/*
 * Cycles an Image through a sprite list at a fixed frame rate driven by global time, with a random
 * per-instance offset so copies run out of step.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpriteAnimator : MonoBehaviour
{
    [SerializeField] Image _image;
    [SerializeField] float _framesPerSecond;
    [SerializeField] bool _setNativeSize;
    [SerializeField] Vector2 _randomTimeOffset;
    [SerializeField] Sprite[] _sprites;

    float _timeOffset;

    void Awake()
    {
        // A reversed range collapses to its lower bound, e.g. (1, 0) gives an offset of exactly 1.
        if (_randomTimeOffset.y < _randomTimeOffset.x)
        {
            _randomTimeOffset.y = _randomTimeOffset.x;
        }

        _timeOffset = Mathf.Clamp(Random.Range(_randomTimeOffset.x, _randomTimeOffset.y), _randomTimeOffset.x, _randomTimeOffset.y);
    }

    void OnDestroy()
    {
        _image = null;
        _sprites = null;
    }

    void Update()
    {
        float spf = 1f / _framesPerSecond;
        // Example: 12 fps, time 2.5 s, offset 0 and 8 sprites give frame 30, which wraps to index
        // 6.
        int index = Mathf.FloorToInt((Time.time + _timeOffset) / spf) % _sprites.Length;

        if (_image && _image.sprite != _sprites[index])
        {
            _image.sprite = _sprites[index];
            if (_setNativeSize)
            {
                _image.SetNativeSize();
            }
        }
    }
}
