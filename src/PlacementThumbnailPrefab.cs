/*
 * The thumbnail of the island being placed; IslandPlacementFlow sets its sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlacementThumbnailPrefab : MonoBehaviour
{
	[SerializeField]
	private Image _thumbnail;

	public Sprite ThumbnailSprite { get { return _thumbnail.sprite; } set { _thumbnail.sprite = value; } }
}
