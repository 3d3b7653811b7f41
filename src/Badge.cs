/*
 * An achievement shown as a badge: the full sprite once achieved, the empty one before.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "App/Badge")]
public class Badge : Achievement
{
	[SerializeField] private Sprite		_fullSprite;
	[SerializeField] private Sprite		_emptySprite;

	public Sprite	FullSprite		{ get { return _fullSprite;		} }
	public Sprite	EmptySprite		{ get { return _emptySprite;	} }
}
