/*
 * Builds a screen-space heatmap. Setup allocates a float grid and a texture the size of the
 * screen. Record lets Update run; each frame Update projects every trackable to pixel coordinates,
 * adds falloff heat inside a radius-5 disc around it, and keeps a running maximum. When a RawImage
 * is assigned, GetHeatmap recolours every pixel by the gradient relative to that maximum. Heat
 * builds up over time, and StopRecording freezes it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Camera))]
public class HeatmapCamera : MonoBehaviour
{
    /// <summary>
    /// To view in app
    /// </summary>
    [SerializeField] private RawImage _image;

    private Camera _camera;
    private Transform[] _trackables;
    private Gradient _gradient;
    private float[,] _trackedData;
    /// <summary>
    /// The largest cell value seen so far; it never decreases and is used to scale colours.
    /// </summary>
    private float _max;
    private Texture2D _texture;
    public bool IsRecording { get; private set; }

    public void Setup(Transform[] trackables, Gradient gradient)
    {
        _camera = GetComponent<Camera>();
        _trackables = trackables;
        _gradient = gradient;

        // Both buffers use the screen size at the moment Setup runs.
        int width = Screen.width;
        int height = Screen.height;

        _texture = new Texture2D(width, height, TextureFormat.RGBA32, false);

        // Indexed [x, y] in screen pixels, with the origin at the bottom left as
        // WorldToScreenPoint uses.
        _trackedData = new float[width, height];
    }

    public void Record()
    {
        IsRecording = true;
    }

    public void StopRecording()
    {
        IsRecording = false;
    }

    private void Update()
    {
        if (!IsRecording) { return; }

        //Convert trackables into list of heatmap points
        List<HeatmapPoint> points = new List<HeatmapPoint>();
        // Each trackable becomes one point with radius 5; depth is dropped when the point is
        // stored as a Vector2.
        for (int i = 0; i < _trackables.Length; i++)
        {
            //Convert to screenspace
            Vector3 point = _camera.WorldToScreenPoint(_trackables[i].position);

            //Build and store point
            HeatmapPoint heatPoint = new HeatmapPoint(point, 5);
            points.Add(heatPoint);
        }

        //Convert points to plot onto thermal map
        int width = _trackedData.GetLength(0);
        int height = _trackedData.GetLength(1);
        int length = points.Count;
        // Walks the points from last to first.
        while (--length > -1)
        {
            HeatmapPoint point = points[length];
            //Build base data
            int x = point.X;
            int y = point.Y;

            //Iterate around data
            for (int ix = -point.Range; ix < point.Range; ix++)
            {
                // The offsets run from -Range to Range - 1, so range 5 scans a 10 × 10 block.
                for (int iy = -point.Range; iy < point.Range; iy++)
                {
                    //Heat coords
                    int curx = x + ix;
                    int cury = y + iy;

                    //Compare distance
                    float val = 0;
                    int dx = Mathf.Abs(curx - x);
                    int dy = Mathf.Abs(cury - y);
                    // Squared distance from the centre. With range 5, offset (1, 2) gives 5 and
                    // heat 1 - 5/25 = 0.8, offset (3, 4) gives 25 and heat 0, and the centre gets
                    // 1.
                    int dist = (dx * dx) + (dy * dy);

                    //If outside circle ignore
                    if (dist > point.Range * point.Range) { continue; }

                    //Set hotness - the closer to the center the hotter
                    val = 1 - (dist / ((float)point.Range * point.Range));

                    //If outside screenspace bounds ignore
                    if (curx >= width || cury >= height || curx < 0 || cury < 0) { continue; }

                    //Increament data and set max value if needed
                    _trackedData[curx, cury] += val;
                    // The maximum is updated only for cells that are on screen.
                    _max = Mathf.Max(_max, _trackedData[curx, cury]);
                }
            }
        }

        //Update app image
        if(_image != null)
        {
            // GetHeatmap rewrites every pixel, so each recording frame processes the whole
            // screen-sized texture.
            Texture2D heatmap = GetHeatmap();
            _image.texture = heatmap;
        }
    }

    /// <summary>
    /// Returns a color texture with a gradient representing the heatmap
    /// </summary>
    public Texture2D GetHeatmap()
    {
        //Base data
        int width = _trackedData.GetLength(0);
        int height = _trackedData.GetLength(1);

        //Iterate data
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                //Grab density
                float density = _trackedData[x, y];
                // Cells with no heat stay transparent white.
                Color pixelCol = Color.white;
                pixelCol.a = 0;

                //If we have a value at point
                if (density != 0)
                {
                    //Grab percentage of value
                    float perc = density / _max;

                    //Evaluate heat color and set alpha
                    pixelCol = _gradient.Evaluate(perc);
                    // Heated cells use a fixed half alpha. For example, density 3 with a max of 12
                    // samples the gradient at 0.25.
                    pixelCol.a = 0.5f;
                }

                //Store value
                _texture.SetPixel(x, y, pixelCol);
            }
        }
        // Uploads the pixel changes to the GPU.
        _texture.Apply();

        // Returns the same texture instance on every call.
        return _texture;
    }
}
