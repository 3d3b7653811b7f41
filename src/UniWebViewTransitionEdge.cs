/*
 * Five values: None plus the Top, Left, Bottom and Right edges.
 */
using UnityEngine;

public enum UniWebViewTransitionEdge {
    None,
    Top,
    Left,
    Bottom,
    Right
}
