/*
 * Defines a data-free asset type whose instances can be told apart only by asset identity.
 */
using UnityEngine;

[CreateAssetMenu( menuName = "Island/AttachmentType")]
public class AttachmentType : ScriptableObject
{
}
