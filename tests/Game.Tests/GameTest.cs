using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts as a new player on a new launch, with the example's scene layouts, and reads
/// what the game logs.
/// </summary>
public abstract class GameTest : IDisposable
{
	readonly StringWriter output = new StringWriter();

	protected GameTest()
	{
		Console.SetOut(output);
		PlayerPrefs.DeleteAll();
		RewardAndInterstitialAds.Instance.calls.Clear();
		AndroidJavaObject.notifications.Clear();
		Layouts.Register();
		Reset();
	}

	public void Dispose()
	{
		Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
	}

	protected string Log
	{
		get { return output.ToString(); }
	}

	protected static string ActiveScene
	{
		get { return SceneManager.GetActiveScene().name; }
	}

	static void Reset()
	{
		Runner.Reset();
		GlobalVariables.storyBook = new StoryBook();
		GlobalVariables.isFirstSceneLoaded = false;
	}

	/// <summary>
	/// Starts the game in that scene and runs its first second.
	/// </summary>
	protected static void Launch(string scene = "Start")
	{
		Runner.Load(scene);
		Runner.Run(1);
	}

	protected static void Relaunch()
	{
		Reset();
		Launch();
	}

	/// <summary>
	/// From the main menu into the story scene "scene_" + num, as the play button does.
	/// </summary>
	protected static void OpenStory(string num)
	{
		Launch();
		GlobalVariables.SetNextScene(num);
		Tap("ScenaControler.GoToNextScene");
	}

	protected static void Tap(string tap)
	{
		Layouts.Tap(tap);
	}

	protected static T Find<T>() where T : Component
	{
		return (T)Runner.Find(typeof(T));
	}

	protected static Transform At(string path)
	{
		return GameObject.Find(path).transform;
	}
}
