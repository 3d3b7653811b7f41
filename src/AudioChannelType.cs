/// <summary>
/// Names three audio channel kinds: Default, Music and Ambience.
/// </summary>
public enum AudioChannelType
{
	Default,
	Music,
	Ambience
}
