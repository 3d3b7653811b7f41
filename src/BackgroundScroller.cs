/*
 * Scrolls a tiled Image sideways without end by shifting it right and wrapping the offset every
 * sprite width, so each wrap lands on an identical tile position. UpdateImage sizes the image to a
 * whole number of tiles wider than the root canvas. It runs both on inspector validation and at
 * Start.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class BackgroundScroller : MonoBehaviour
{
    [SerializeField]
    private float _scrollSpeed;

    private Image _image;

    private float _width;
    private float _elapsedTime;

    private void OnValidate()
    {
        UpdateImage();
    }

    private void Start()
    {
        UpdateImage();
    }

    private void OnDestroy()
    {
        _image = null;
    }

    private void UpdateImage()
    {
        _image = GetComponent<Image>();
        _image.type = Image.Type.Tiled;
        _width = _image.sprite.texture.width;

        RectTransform rt = GetComponent<RectTransform>();
        rt.anchorMin = new Vector2(.5f, 0f);
        rt.anchorMax = new Vector2(.5f, 1f);
        rt.pivot = new Vector2(0.5f, .5f);

        float sWidth = transform.root.GetComponentInChildren<Canvas>().GetComponent<RectTransform>().rect.width;

        Vector2 size = rt.sizeDelta;
        // The width is floor(canvas/tile) + 4 tiles. For example, a 1080 canvas with 256 tiles
        // gives 4 + 4 = 8 tiles, or 2048, leaving spare tiles to cover the shift.
        size.x = _width * (Mathf.FloorToInt(sWidth / _width) + 4);
        rt.sizeDelta = size;
    }

    private void Update()
    {
        _elapsedTime += Time.deltaTime;

        // The modulo wraps the offset below one tile width. At speed 50 with width 256, after 6 s
        // the offset is 300 % 256 = 44.
        float offset = (_elapsedTime * _scrollSpeed) % _width;
        transform.localPosition = Vector3.right * offset;
    }

}
