/// <summary>
/// Marks whether a sub-item is a Clip or an Item.
/// </summary>
public enum AudioSubItemType
{
	Clip,
	Item
}
