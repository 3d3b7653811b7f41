/*
 * Two orientation values: Portrait and LandScape.
 */
using UnityEngine;

public enum UniWebViewOrientation {
    Portrait,
    LandScape
}
