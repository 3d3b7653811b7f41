/*
 * Marks a detected-plane object, which ARDetectionPlaneHandler keeps and destroys when tracking
 * stops.
 */
using UnityEngine;

public class ARPlane : MonoBehaviour
{
}
