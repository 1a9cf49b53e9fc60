/// <summary>
/// Enums shared by the story data, the characters and the chapter list. Their names are the
/// values that the XML files use.
/// </summary>
public class GlobalEnum
{
	public enum ActorEmotion {Normal, Neutral, Joy, ExtremeJoy, Anger, ExtremeAnger, Sadness, ExtremeSadness, Startled, Surprise, Sarcasm}

	public enum StoryItemType {Narator, StoryLine, Choices, ChoicesCustomization, TheEnd}

	public enum ChapterStatus {Unlocked, Locked, FreeToUnlock, Promotion}
}
