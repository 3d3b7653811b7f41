/*
 * An achievement shown as a photo in the scrapbook, with the thumbnail its entry and alert show.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "App/ScrapbookPhoto")]
public class ScrapbookPhoto : Achievement
{
	[SerializeField] private Texture	_thumbnail;

	public Texture	Thumbnail	{ get { return _thumbnail; } }
}
