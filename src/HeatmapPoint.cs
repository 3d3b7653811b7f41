/*
 * Holds a screen position and a radius, rounding the position to the nearest pixel when it is
 * read.
 */
using UnityEngine;

/// <summary>
/// A point to represent on the heat map
/// </summary>
public class HeatmapPoint
{
    public int Range;
    private Vector2 point;

    public HeatmapPoint(Vector2 point, int range)
    {
        this.point = point;
        Range = range;
    }

    /// <summary>
    /// Rounds on each read. For example, 12.4 becomes 12 and 12.6 becomes 13.
    /// </summary>
    public int X { get { return Mathf.RoundToInt(point.x); } }
    public int Y { get { return Mathf.RoundToInt(point.y); } }
}
