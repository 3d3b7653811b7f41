/*
 * Adds a serialized 2D offset to this element's anchored position, which requires the transform to
 * be a RectTransform.
 */
using UnityEngine;

public class IPhoneXOffset : MonoBehaviour
{
    [SerializeField]
    private Vector2 _offset;

    private void SetOffset(Vector2 offset)
    {
        (transform as RectTransform).anchoredPosition += _offset;
    }
}
