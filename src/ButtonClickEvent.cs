/*
 * Each time the attached Button is clicked, raises every UIEvent in the list in array order, with
 * this component as the sender.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

[RequireComponent( typeof( Button ) )]
public class ButtonClickEvent : MonoBehaviour
{
	[FormerlySerializedAs( "_events" )]
	[SerializeField]
	private UIEvent[] _raise;

	private void Start()
	{
		Button button = GetComponent<Button>();
		button.onClick.AddListener( OnClicked );
	}

	private void OnClicked()
	{
		foreach ( UIEvent uiEvent in _raise )
			uiEvent.Raise( this );
	}
}
