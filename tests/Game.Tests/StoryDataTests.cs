/*
 * Reads the story data the way the game does and checks the chapters, scenes, items, actions and
 * saved progress it yields. The tests read the parsed objects in GlobalVariables.storyBook and the
 * log lines the parser writes.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Status = GlobalEnum.ChapterStatus;
using ItemType = GlobalEnum.StoryItemType;

public class StoryDataTests : GameTest
{
	[Fact]
	public void ReadXMLBookReadsChaptersScenesLinksActorsAndSavedStatus()
	{
		// The key ending in 1 is expected to set the second chapter, named 2; without it that
		// chapter is Locked.
		PlayerPrefs.SetInt("ChapterStatus_1", (int)Status.FreeToUnlock);

		Parser.ReadXMLBook();

		StoryBook book = GlobalVariables.storyBook;
		Assert.Equal(new[] { "1", "2", "3" }, book.listChapter.Select(c => c.name));
		Assert.Equal(new[] { Status.Unlocked, Status.FreeToUnlock, Status.Promotion }, book.listChapter.Select(c => c.state));
		Assert.Equal(new[] { "scene_0", "scene_1" }, book.listChapter[0].listStoryScene.Select(s => s.nameScene));
		Assert.Equal("2", book.listChapter[1].listStoryScene[0].nameChapter);
		Assert.Empty(book.listChapter[2].listStoryScene);
		Assert.Equal("https://play.example.com/story-two", book.listChapter[2].linkgp);
		Assert.Equal("https://apps.example.com/story-two", book.listChapter[2].linkios);
		Assert.Equal(new[] { "Me", "Anna" }, book.dicActorsData.Keys);
	}

	[Fact]
	public void ReadXMLSceneReadsEveryItemTypeWithItsActions()
	{
		Parser.ReadXMLBook();
		StoryScene scene0 = GlobalVariables.storyBook.listChapter[0].listStoryScene[0];
		StoryScene scene1 = GlobalVariables.storyBook.listChapter[0].listStoryScene[1];

		Parser.ReadXMLScene(scene0);
		Parser.ReadXMLScene(scene1);

		Assert.Equal(new[] { ItemType.Narator, ItemType.StoryLine, ItemType.Choices, ItemType.StoryLine }, scene0.listStoryItems.Select(i => i.type));
		Assert.Equal(ItemType.ChoicesCustomization, scene1.listStoryItems[1].type);
		// The parser is expected to log this marker while reading the scenes.
		Assert.Contains("Preskacemo THE END", Log);

		Line second = ((Narator)scene0.listStoryItems[0]).listLines[1];
		Assert.Equal(new[] { "Prologue", "ClockSet", "ClockAnima" }, second.actions.Select(a => a.function));
		Assert.Equal(new[] { "10", "30" }, second.actions[1].listParameter);
		Line first = ((StoryLine)scene0.listStoryItems[1]).listLines[0];
		Assert.Equal(GlobalEnum.ActorEmotion.Surprise, first.emotion);
		Assert.Equal(new[] { "SoundOff", "SoundOn", "AnalitcStoryItem" }, first.actions.Select(a => a.function));
		Assert.Equal(new[] { "0", "1" }, first.actions[2].listParameter);

		Choices choices = (Choices)scene1.listStoryItems[1];
		Assert.Equal(new[] { "1", "1" }, choices.question.actions.Single(a => a.function == "AnalitcStoryItem").listParameter);
		Assert.Equal(new[] { 0, 1 }, choices.listAnswers.Select(a => a.idResponse));
		Assert.Equal("Elegant", choices.listAnswers[0].tex);
		Assert.Equal("Anna", choices.listResponses[1].listLines[0].actor);
	}

	[Fact]
	public void ReadXMLSceneTakesTheCachedFileAndStopsAtAnUnknownItem()
	{
		StoryScene scene = new StoryScene { nameChapter = "1", nameScene = "scene_0" };
		// The cached path is built from the chapter, the language and the scene name followed by
		// the language.
		string file = System.IO.Path.Combine(Application.temporaryCachePath, "1", "en", "scene_0en.xml");
		Directory.CreateDirectory(System.IO.Path.GetDirectoryName(file));
		File.WriteAllText(file, "<scene><storyItem type='Choices'><question actor='Me' emotion='Joy'>Q</question>"
			+ "<answer tex='' idResponse='3'>A</answer></storyItem><storyItem type='Dream'/><storyItem type='Narator'/></scene>");
		// The finally deletes the file even when reading throws, so later reads of scene_0 don't
		// see it.
		try
		{
			Parser.ReadXMLScene(scene);
		}
		finally
		{
			File.Delete(file);
		}

		Assert.Contains("UCITAVAM IZ TEMPA", Log);
		Assert.Contains("Ne postoji responese: 3", Log);
		Assert.Contains("Nije ni jedan od tipova: Dream", Log);
		// Parsing stops at the unknown Dream item, so the Narator item after it is never read and
		// only the Choices item remains.
		Assert.Single(scene.listStoryItems);

		// A second read of a filled scene logs a message and adds no duplicate items.
		Parser.ReadXMLScene(scene);

		Assert.Contains("lista je puna 1", Log);
		Assert.Single(scene.listStoryItems);
	}

	[Fact]
	public void AppStartCountsLaunchesAndRestoresTheSavedProgress()
	{
		Launch();

		Assert.Equal(1, PlayerPrefs.GetInt("noOfAppStarted"));
		Assert.Equal("MainMenu", ActiveScene);
		Assert.NotNull(GameObject.Find("Aplikacija"));
		Assert.Equal("scene_0", GlobalVariables.storyBook.GetCurrentScene().nameScene);

		GlobalVariables.SetNextScene("1");
		GlobalVariables.storyBook.listChapter[1].state = Status.FreeToUnlock;
		Aplikacija.Instance.SaveProgress();
		// Relaunch keeps PlayerPrefs, so the saved status and next scene must come back from them.
		Relaunch();

		Assert.Equal(2, PlayerPrefs.GetInt("noOfAppStarted"));
		Assert.Equal(Status.FreeToUnlock, GlobalVariables.storyBook.listChapter[1].state);
		Tap("ScenaControler.GoToNextScene");
		Assert.Equal("scene_1", ActiveScene);
	}
}
