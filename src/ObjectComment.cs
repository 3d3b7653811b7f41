/*
 * Empty component with no fields or behaviour, attachable to GameObjects.
 */
using UnityEngine;

public class ObjectComment : MonoBehaviour
{
}
