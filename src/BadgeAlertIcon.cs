/// <summary>
/// Specializes the generic achievement alert icon for Badge achievements, adding no members.
/// </summary>
public class BadgeAlertIcon : AchievementAlertIcon<Badge>
{
}
