/*
 * Each time the object is enabled, passes its transform to Helpers.SetLocalPositionZero when the
 * flag is set.
 */
using UnityEngine;

public class CenterOnScreen : MonoBehaviour
{
	[SerializeField]
	private bool _centerOnScreen = true;

	private void OnEnable()
	{
		if( _centerOnScreen )
			Helpers.SetLocalPositionZero( transform );
	}
}
