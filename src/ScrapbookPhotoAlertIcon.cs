/// <summary>
/// Alert icon specialised to scrapbook photo achievements, adding no members.
/// </summary>
public class ScrapbookPhotoAlertIcon : AchievementAlertIcon<ScrapbookPhoto>
{
}
