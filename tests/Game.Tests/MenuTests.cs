/*
 * Drives the menu scenes through the runner and checks the game's log, the ad calls it records,
 * its open menus and what it saves in PlayerPrefs. Relaunch keeps PlayerPrefs, so a second launch
 * sees what the first saved.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Status = GlobalEnum.ChapterStatus;

public class MenuTests : GameTest
{
	/// <summary>
	/// GameObject.Find only finds active objects, so an inactive path makes At throw instead of
	/// returning false.
	/// </summary>
	static bool IsOpen(string path)
	{
		return At(path).GetComponent<Animator>().GetBool(MenuManager.anim_isOpen);
	}

	static List<string> Ads
	{
		get { return RewardAndInterstitialAds.Instance.calls; }
	}

	/// <summary>
	/// Runs one second of frames after the request, so the new scene's starts and delayed calls
	/// have run before the asserts.
	/// </summary>
	static void Load(string scene)
	{
		SceneManager.LoadScene(scene);
		Runner.Run(1);
	}

	[Fact]
	public void ScenesStartWithTheirMenusAndAds()
	{
		// Launching into a story scene is expected to pass through Start and end in the main menu,
		// with the language picker and the cover open and the remove-ads button hidden.
		Launch("scene_1");

		Assert.Contains("=== Scene Start ===", Log);
		Assert.Equal("MainMenu", ActiveScene);
		Assert.True(IsOpen("Canvas/StartLanguage"));
		Assert.True(IsOpen("Canvas/Panel/TransitionCover"));
		Assert.False(At("Canvas/MainMenu").Find("ButtonRemoveAds").gameObject.activeSelf);
		Assert.Equal(new[] { "LoadAds SCENE", "LoadAds REWARD" }, Ads);

		Ads.Clear();
		Load("scene_0");
		Assert.Equal("story", At("Aplikacija").GetComponent<EscapeButton>().StateToEscape);
		Assert.Equal(new[] { "LoadAds EXIT" }, Ads.Where(a => !a.StartsWith("Flurry")));
		Ads.Clear();
		// Reuses the scene_1 layout under a two-digit scene name, whose expected ad calls differ.
		Runner.layouts["scene_10"] = Runner.layouts["scene_1"];
		Load("scene_10");
		Assert.Equal(new[] { "ShowAds SCENE", "LoadAds CHAPTER", "LoadAds EXIT" }, Ads.Where(a => !a.StartsWith("Flurry")));

		// With PlayerPrefs kept, the second launch opens the main menu rather than the language
		// picker.
		Relaunch();
		Assert.True(IsOpen("Canvas/MainMenu"));
		Assert.False(IsOpen("Canvas/StartLanguage"));
	}

	[Fact]
	public void EndOfChapterFreesTheNextOneAndCountsDown()
	{
		Launch();
		Load("EndMenu_1");

		Text button = At("Canvas/MainMenu/ButtonEmpty").GetComponent<Text>();
		Assert.Equal(1, PlayerPrefs.GetInt("Chapter1Completed"));
		Assert.Equal(Status.FreeToUnlock, GlobalVariables.storyBook.listChapter[1].state);
		// The countdown reads the real clock, so 3:00 or 2:59 is accepted; the reminder is 10800
		// seconds, three hours.
		Assert.Matches("^Chapter 2 (3:00|2:59) h$", button.text);
		Assert.Equal(new KeyValuePair<string, int>(LanguageManager.chapterUnlocked, 10800), AndroidJavaObject.notifications[1112332]);

		// A stored time three hours and one second back makes the countdown run out.
		PlayerPrefs.SetString("Notify_Time_Chapter_2", DateTime.Now.AddHours(-3).AddSeconds(-1).ToString());
		Tap("ScenaControler.RefreshChapterInterface");
		Assert.Equal("Chapter 2 Unlocked", button.text);
		Assert.Equal(Status.Unlocked, GlobalVariables.storyBook.listChapter[1].state);

		Load("EndMenu_2");
		Assert.Equal(1, PlayerPrefs.GetInt("Chapter2Completed"));
		Assert.Equal("Chapter 3 https://play.example.com/story-two", At("Canvas/MainMenu/ButtonEmpty").GetComponent<Text>().text);
	}

	[Fact]
	public void NavigationClosesTheCoverBeforeItLoads()
	{
		OpenStory("0");
		Assert.Equal("scene_0", ActiveScene);

		GlobalVariables.SetNextScene("1");
		Find<ScenaControler>().GoToNextScene();
		Assert.False(IsOpen("Canvas/Panel/TransitionCover"));
		// Unchanged at 0.4 seconds and changed by 0.6, so the load waits for the cover.
		Runner.Run(0.4f);
		Assert.Equal("scene_0", ActiveScene);
		Runner.Run(0.2f);
		Assert.Equal("scene_1", ActiveScene);

		Tap("ScenaControler.GoToEndMenu");
		Assert.Equal("EndMenu_1", ActiveScene);

		Tap("ScenaControler.GoToHome");
		Assert.Equal("MainMenu", ActiveScene);
		Assert.Equal(1, PlayerPrefs.GetInt("CurrentScene"));
		Assert.Equal((int)Status.FreeToUnlock, GlobalVariables.GetChapterStatus(1));
	}

	[Fact]
	public void ChapterListInsertNameAndRefresh()
	{
		Launch();
		Tap("ScenaControler.SetScrollChapters");

		Transform scroll = At("Canvas/Chapters/ChapterScroll/Scroll");
		Func<IEnumerable<string>> rows = () => Enumerable.Range(0, scroll.childCount).Select(i => scroll.GetChild(i).GetComponent<Text>().text);
		Assert.Equal(new[] { "Chapter 1 Unlocked", "Chapter 2 Locked", "Chapter 3 https://play.example.com/story-two" }, rows());

		Tap("ScenaControler.ShowInsertName");
		Assert.True(IsOpen("Canvas/InsertName"));

		GlobalVariables.storyBook.listChapter[1].state = Status.FreeToUnlock;
		Tap("ScenaControler.RefreshChapterInterface");
		// The refresh rebuilds the rows, so the count stays three.
		Assert.Equal(3, scroll.childCount);
		Assert.Matches("^Chapter 2 (3:00|2:59) h$", rows().ElementAt(1));
	}

	[Fact]
	public void ChapterTimersAndReminders()
	{
		Launch();
		NotificationLogic notificationLogic = Aplikacija.Instance.GetComponent<NotificationLogic>();
		// 5 gives seconds only, 65 one minute five, 3660 one hour one minute.
		Assert.Equal(new[] { "05 s", "01:05 min", "1:01 h" }, new[] { 5, 65, 3660 }.Select(notificationLogic.GetFormatedTime));

		notificationLogic.SetChapterDuration("3", 1);
		CultureInfo.CurrentCulture = new CultureInfo("ko-KR");
		// One hour is 3600 seconds; the range allows two seconds of real time to pass.
		Assert.InRange(notificationLogic.CheckChapterTime("3"), 3598, 3600);
		// The phone's region changes after the time was stored.
		CultureInfo.CurrentCulture = new CultureInfo("en-US");
		Assert.InRange(notificationLogic.CheckChapterTime("3"), 3598, 3600);
		Assert.Equal(3600, AndroidJavaObject.notifications[1112333].Value);
		AndroidJavaObject.notifications.Clear();
		// With the list cleared, SetChapterTime must schedule nothing again.
		notificationLogic.SetChapterTime("3");
		Assert.Empty(AndroidJavaObject.notifications);

		notificationLogic.SendNotification("chapter3", 60);
		notificationLogic.CloseNotification("chapter3");
		Assert.Empty(AndroidJavaObject.notifications);

		notificationLogic.SendNotification("dummy", 60);
		Assert.Equal(new KeyValuePair<string, int>("Back to story!", 60), AndroidJavaObject.notifications[1112334]);
	}
}
