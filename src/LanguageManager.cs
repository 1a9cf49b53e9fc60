/// <summary>
/// The game's texts in the player's language.
/// </summary>
public class LanguageManager
{
	public static string chapterUnlocked = "A new chapter is unlocked!";
}
