/*
 * Tests story playback and the test scene by opening a scene through the GameTest base and then
 * acting on it through action strings, taps or direct ActorControl calls. Each test checks scene
 * objects, animator layer weights, sprite mesh names and lines in the shared Log. Animator weights
 * are read only after Runner.Run advances time, because emotion and talk changes blend in over
 * time.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Anima2D;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Emotion = GlobalEnum.ActorEmotion;

public class StoryPlayTests : GameTest
{
	/// <summary>
	/// Actors sit two levels below the object at the path, so this returns the ActorControl on the
	/// first child of the first child.
	/// </summary>
	static ActorControl Actor(string path)
	{
		return At(path).GetChild(0).GetChild(0).GetComponent<ActorControl>();
	}

	/// <summary>
	/// Resolves the layer index by name before reading its weight, so the tests can refer to
	/// animator layers by name.
	/// </summary>
	static float Weight(ActorControl actor, string layer)
	{
		Animator anim = actor.GetComponent<Animator>();
		return anim.GetLayerWeight(anim.GetLayerIndex(layer));
	}

	/// <summary>
	/// Returns null when the slot's SpriteMeshInstance has no mesh, so a null in an expected array
	/// means that slot was emptied.
	/// </summary>
	static string Mesh(ActorControl actor, string slot)
	{
		SpriteMesh mesh = actor.transform.Find("Sprites/" + slot).GetComponent<SpriteMeshInstance>().spriteMesh;
		return mesh == null ? null : mesh.name;
	}

	/// <summary>
	/// The text is escaped so characters such as '|' or '.' match literally, and the result counts
	/// every occurrence in Log, not just the first.
	/// </summary>
	int Count(string text)
	{
		return Regex.Matches(Log, Regex.Escape(text)).Count;
	}

	[Fact]
	public void DoActionReachesEveryTarget()
	{
		OpenStory("0");
		ActionManager actionManager = Find<ActionManager>();
		ActorManager actorManager = Find<ActorManager>();
		ActorControl me = Actor("Story/Me");
		ActorControl anna = Actor("Story/Anna");
		// Wraps each string in a fresh ActionStory, the same way the story's own lines reach
		// DoAction.
		System.Action<string> doAction = text =>
		{
			ActionStory action = new ActionStory();
			action.SetAction(text);
			actionManager.DoAction(action);
		};

		doAction("Prologue_On");
		Assert.True(At("Story").Find("Prologue").gameObject.activeSelf);
		// The lowercase suffix is expected to hide the prologue, so only an exact "On" shows it.
		doAction("Prologue_on");
		Assert.False(At("Story").Find("Prologue").gameObject.activeSelf);

		doAction("ChangeClothes_Sport");
		doAction("ChangeHairstyle_Bun");
		doAction("ChangeMakeUp_Style3");
		Assert.Equal(new[] { "SportBody", "BunHairFront", "Style3LipUp" }, new[] { Mesh(me, "Body"), Mesh(me, "Head/Hair/HairFront"), Mesh(me, "Head/LipUp") });

		// Anna has to be the current speaker, and two seconds let her Talk layer reach full weight
		// before the animation actions run.
		actorManager.SetCurrentActor("Anna", Emotion.Joy);
		Runner.Run(2);
		Assert.Equal(1, Weight(anna, "Talk"));
		doAction("AnimationActor_Wave");
		doAction("AnimationActorStop_Idle");
		Assert.Equal("Idle", GlobalVariables.strAnimActor);
		Assert.Equal(1, Count("AnnaBody trigger Wave"));
		Assert.Equal(2, Count("AnnaBody trigger Idle"));
		actorManager.SetCurrentActor("Narator", Emotion.Normal);
		Runner.Run(1);
		Assert.Equal(0, Weight(anna, "Talk"));

		// The action names differ from the triggers they fire, for example "PhotoAnim" fires Photo
		// and "Unconscios" fires Unconscious. The trailing "\n" in the check keeps "Moment" from
		// also matching Moment2 or MomentShare.
		foreach (string trigger in new[] { "PhotoAnim", "FoundItem", "Unconscios", "MomentAnim", "Moment2Anim", "MomentAnimShare" })
		{
			doAction(trigger);
		}
		foreach (string trigger in new[] { "Photo", "FoundItem", "Unconscious", "Moment", "Moment2", "MomentShare" })
		{
			Assert.Contains("Story trigger " + trigger + "\n", Log);
		}

		AudioSource door = At("Aplikacija/Door").GetComponent<AudioSource>();
		doAction("SoundOn_Door");
		Assert.True(door.isPlaying);
		doAction("SoundOff_Door");
		Assert.False(door.isPlaying);

		doAction("AnalitcStoryItem_4_2");
		// "AnalitcStoryItem_4_2" becomes a StoryItem event with scene 4 and item 2, read from the
		// most recent ad-service call.
		Assert.Equal("FlurryEvent StoryItem|scene|4|item|2", RewardAndInterstitialAds.Instance.calls.Last());

		doAction("NextScene_2");
		Assert.Equal("scene_2", GlobalVariables.storyBook.GetCurrentScene().nameScene);

		// The hour hand is at 3×30 + 30×0.5 = 105 degrees and the minute hand at 30×6 = 180
		// degrees. Both are stored as negative z angles.
		doAction("ClockSet_3_30");
		Assert.Equal(-105, At("Story/Clock/HourHand").localRotation.eulerAngles.z);
		Assert.Equal(-180, At("Story/Clock/MinuteHand").localRotation.eulerAngles.z);
		Animator clock = At("Story/Clock").GetComponent<Animator>();
		doAction("ClockAnima_On");
		Assert.True(clock.GetBool(Animator.StringToHash("IsOn")));
		// Only "On" sets IsOn, so any other suffix such as "Yes" clears it.
		doAction("ClockAnima_Yes");
		Assert.False(clock.GetBool(Animator.StringToHash("IsOn")));

		// Neither an unknown function name nor an empty ActionStory throws. Each one only writes
		// its message to the log.
		doAction("Dance_1");
		Assert.Contains("Ne postoji HANDLER za funkciju : Dance", Log);
		actionManager.DoAction(new ActionStory());
		Assert.Contains("Nema akcije za ovaj deo price!!!", Log);
	}

	[Fact]
	public void PlaybackShowsLinesWaitsForAnAnswerAndMovesOn()
	{
		OpenStory("0");
		Text dialogue = At("Canvas/Dialogue").GetComponent<Text>();
		Text choices = At("Canvas/Choices").GetComponent<Text>();
		ActorControl me = Actor("Story/Me");
		ActorControl anna = Actor("Story/Anna");
		Assert.Equal("Narator: It had rained for three days when the letter came.", dialogue.text);

		// The second of these two taps reaches Anna's line, which also puts her Surprise layer at
		// full weight.
		Tap("StoryManager.NextLine");
		Tap("StoryManager.NextLine");
		Assert.Equal("Anna: You have to see this!", dialogue.text);
		Assert.Equal(1, Weight(anna, "Surprise"));
		Tap("StoryManager.NextLine");
		Tap("StoryManager.NextLine");
		Assert.Equal("Anna: Will you come with me tonight?", dialogue.text);
		// Each choice is shown as its index and label separated by '|'. That index is what
		// ChooseAnswer receives.
		Assert.Equal("0: Go with her | 1: Stay home", choices.text);
		Assert.Equal(0, Weight(me, "Talk"));
		Assert.Equal(1, Weight(anna, "Talk"));

		// The question stays on screen while choices are pending, so NextLine does not skip past
		// it.
		Tap("StoryManager.NextLine");
		Assert.Equal("Anna: Will you come with me tonight?", dialogue.text);
		// Answer 1 takes the branch that fires Unconscious rather than Photo. Me becomes the
		// speaker, so Anna's Talk weight drops to 0.
		Tap("StoryManager.ChooseAnswer 1");
		Assert.Equal("Me: I can't. Not tonight.", dialogue.text);
		Assert.Contains("Story trigger Unconscious", Log);
		Assert.DoesNotContain("Story trigger Photo", Log);
		Assert.Equal(0, Weight(anna, "Talk"));
		Tap("StoryManager.NextLine");
		Assert.Equal("Anna: Then let's not waste a minute.", dialogue.text);
		Tap("StoryManager.NextLine");
		Assert.Equal("scene_1", ActiveScene);

		Tap("StoryManager.NextLine");
		Tap("StoryManager.NextLine");
		Tap("StoryManager.NextLine");
		// The Choices text is looked up again after the move to scene_1.
		Assert.Equal("0: The evening dress (Elegant) | 1: Jacket and glasses (Hipster)", At("Canvas/Choices").GetComponent<Text>().text);
		Tap("StoryManager.ChooseAnswer 0");
		Assert.Equal("ElegantNecklace", Mesh(Actor("Story/Me"), "Necklace"));
		Tap("StoryManager.NextLine");
		Tap("StoryManager.NextLine");
		Assert.Equal("EndMenu_1", ActiveScene);
	}

	[Fact]
	public void TestPanelDrivesTheChosenCharacter()
	{
		Launch("Test");
		GameObject[] characters = Find<ScriptForTesting>().characters;
		ActorControl anna = characters[1].transform.GetChild(0).GetChild(0).GetComponent<ActorControl>();

		// Choosing index 1 hides character 0 and opens character 1. Every later change on the
		// panel then applies to Anna.
		Tap("ScriptForTesting.ChangeCharacter 1");
		Tap("ScriptForTesting.ChangeClothes Elegant");
		Tap("ScriptForTesting.ChangeHair Ponytail");
		Tap("ScriptForTesting.ChangeMakeUp Style2");
		Tap("ScriptForTesting.ChangeEmotion Sarcastic");
		Tap("ScriptForTesting.Talk");

		Assert.False(characters[0].activeSelf);
		Assert.True(characters[1].GetComponent<Animator>().GetBool(MenuManager.anim_isOpen));
		Assert.Equal(new[] { "ElegantBody", "PonytailHairExtra", "Style2Head" }, new[] { Mesh(anna, "Body"), Mesh(anna, "Head/Hair/HairExtra"), Mesh(anna, "Head") });
		Assert.Equal(1, Weight(anna, "Sarcasm"));
		// While talking, the weight sits between 0.3 and 0.9 instead of a fixed 1. A second Talk
		// tap turns it off.
		Assert.InRange(Weight(anna, "Talk"), 0.3f, 0.9f);
		Tap("ScriptForTesting.Talk");
		Assert.Equal(0, Weight(anna, "Talk"));
	}

	[Fact]
	public void EmotionBlendsAndTalkDelay()
	{
		Launch("Test");
		ActorControl me = Find<ActorControl>();

		// Joy is expected at about 0.5 to 0.7 weight after 0.4 seconds and at full weight by 0.8
		// seconds.
		me.ChangeEmotion(Emotion.Joy);
		Runner.Run(0.4f);
		Assert.InRange(Weight(me, "Joy"), 0.5f, 0.7f);
		Runner.Run(0.4f);
		Assert.Equal(1, Weight(me, "Joy"));

		// Startled replaces Sadness in the middle of its blend, so Sadness ends at 0. The Startled
		// layer is set once and its trigger fires.
		me.ChangeEmotion(Emotion.Sadness);
		Runner.Run(0.2f);
		me.ChangeEmotion(Emotion.Startled);
		Runner.Run(1);
		Assert.Equal(1, Count("MeBody layer Startled 1"));
		Assert.Contains("MeBody trigger StartledTrigger", Log);
		Assert.Equal(new float[] { 0, 1 }, new[] { Weight(me, "Sadness"), Weight(me, "Startled") });

		// Talk(false) cancels a pending Talk(true). A fresh Talk(true) still shows weight 0 after
		// 0.3 seconds and reaches 1 only by 1.8 seconds.
		me.Talk(true);
		Runner.Run(0.3f);
		me.Talk(false);
		Runner.Run(2);
		Assert.Equal(0, Weight(me, "Talk"));
		me.Talk(true);
		Runner.Run(0.3f);
		Assert.Equal(0, Weight(me, "Talk"));
		Runner.Run(1.5f);
		Assert.Equal(1, Weight(me, "Talk"));
	}

	[Fact]
	public void ClothesHairAndMakeUpReplaceTheirSlotsAndFallBack()
	{
		Launch("Test");
		ActorControl me = Find<ActorControl>();

		// Each outfit replaces the one before it, so Hipster leaves the Elegant necklace slot
		// empty, and DoubleBun leaves Ponytail's hair-back slot empty.
		me.SetClothes("Elegant");
		me.SetClothes("Hipster");
		Assert.Equal(new[] { "HipsterBody", null, "HipsterGlasses" }, new[] { Mesh(me, "Body"), Mesh(me, "Necklace"), Mesh(me, "Glasses") });
		me.SetHair("Ponytail");
		me.SetHair("DoubleBun");
		Assert.Equal(new[] { null, "DoubleBunHairFront" }, new[] { Mesh(me, "Head/Hair/HairBack"), Mesh(me, "Head/Hair/HairFront") });

		// Unknown names fall back to defaults: Pyjamas gives Casual, Mohawk gives Straight and
		// Glitter gives Style1.
		me.SetClothes("Pyjamas");
		me.SetHair("Mohawk");
		me.SetMakeUp("Glitter");
		Assert.Equal(new[] { "CasualBody", null, "StraightHairBack", "Style1EyeClosedL" },
			new[] { Mesh(me, "Body"), Mesh(me, "Glasses"), Mesh(me, "Head/Hair/HairBack"), Mesh(me, "Head/Eyes/EyeClosedL") });
	}
}
