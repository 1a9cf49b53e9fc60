using UnityEngine;

/// <summary>
/// State shared by all scenes: the story book, the language and the flags of the scene moves.
/// </summary>
public static class GlobalVariables
{
	public static StoryBook storyBook = new StoryBook();
	public static string strMyLanguage = "en";
	public static string strAnimActor;
	public static bool isFirstSceneLoaded;
	/// <summary>
	/// What the end of the fade loads: 1 the next scene, 0 home, 2 the end menu.
	/// </summary>
	public static int isNextScene;

	/// <summary>
	/// Makes the book's scene "scene_" + num current, in whichever chapter it is.
	/// </summary>
	public static void SetNextScene(string num)
	{
		foreach (StoryChapter chapter in storyBook.listChapter)
		{
			StoryScene scene = chapter.listStoryScene.Find(s => s.nameScene == "scene_" + num);
			if (scene != null)
			{
				storyBook.currentChapter = chapter;
				storyBook.currentScene = scene;
			}
		}
	}

	/// <summary>
	/// The status that Aplikacija.SaveProgress saved for the chapter index, else -1.
	/// </summary>
	public static int GetChapterStatus(int index)
	{
		return PlayerPrefs.GetInt("ChapterStatus_" + index, -1);
	}

	/// <summary>
	/// The language screen comes only on the first launch.
	/// </summary>
	public static bool ShowStartLanguage()
	{
		return PlayerPrefs.GetInt("noOfAppStarted") == 1;
	}
}
