using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The chapters and actors that Parser.ReadXMLBook reads, and the reader's place in them.
/// </summary>
public class StoryBook
{
	public List<StoryChapter> listChapter = new List<StoryChapter>();
	public Dictionary<string, ActorData> dicActorsData = new Dictionary<string, ActorData>();
	public StoryChapter currentChapter;
	public StoryScene currentScene;

	public StoryScene GetCurrentScene()
	{
		return currentScene;
	}

	/// <summary>
	/// Index of the current scene in its chapter.
	/// </summary>
	public int GetCurrentNumOfScene()
	{
		return currentChapter.listStoryScene.IndexOf(currentScene);
	}

	public int GetCurrentNumOfChapter()
	{
		return int.Parse(currentChapter.name);
	}

	/// <summary>
	/// numChapter is the list index of the chapter after the finished one; a Locked one becomes
	/// FreeToUnlock.
	/// </summary>
	public void SetChapterFreeToUnlock(int numChapter)
	{
		if (listChapter[numChapter].state == GlobalEnum.ChapterStatus.Locked)
		{
			listChapter[numChapter].state = GlobalEnum.ChapterStatus.FreeToUnlock;
		}
	}
}

public class StoryChapter
{
	public string name;
	public GlobalEnum.ChapterStatus state;
	public List<StoryScene> listStoryScene = new List<StoryScene>();
	public string linkgp;
	public string linkios;
}

public class StoryScene
{
	public string nameChapter;
	public string nameScene;
	public int numOfCharacter;
	public List<StoryItem> listStoryItems = new List<StoryItem>();
}

public class StoryItem
{
	public GlobalEnum.StoryItemType type;
}

public class StoryLine : StoryItem
{
	public List<Line> listLines = new List<Line>();

	public StoryLine()
	{
		type = GlobalEnum.StoryItemType.StoryLine;
	}
}

/// <summary>
/// Narration: lines like a story line's, told by the narrator.
/// </summary>
public class Narator : StoryLine
{
	public Narator()
	{
		type = GlobalEnum.StoryItemType.Narator;
	}
}

public class Choices : StoryItem
{
	public Line question;
	public List<Response> listResponses = new List<Response>();
	public List<Answer> listAnswers = new List<Answer>();

	public Choices()
	{
		type = GlobalEnum.StoryItemType.Choices;
	}
}

public class Line
{
	public string actor;
	public string textLine;
	public GlobalEnum.ActorEmotion emotion;
	public List<ActionStory> actions = new List<ActionStory>();
}

public class Answer
{
	public string tex;
	public int idResponse;
	public string textAnswer;
	public List<ActionStory> actions = new List<ActionStory>();
}

public class Response
{
	public int index;
	public List<Line> listLines = new List<Line>();
}

public class ActorData
{
	public string name;
	public string texture;
	public int isAnima2D;

	public ActorData(string name, string texture, int isAnima2D)
	{
		this.name = name;
		this.texture = texture;
		this.isAnima2D = isAnima2D;
	}
}

public class ActionStory
{
	public string function;
	public List<string> listParameter = new List<string>();

	/// <summary>
	/// "ClockSet_10_30" gives the function ClockSet with the parameters "10" and "30".
	/// </summary>
	public void SetAction(string text)
	{
		string[] parts = text.Split('_');
		function = parts[0];
		listParameter.AddRange(parts.Skip(1));
	}
}
