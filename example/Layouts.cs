// The scenes of the game, as the Unity editor would hold them: each layout builds the objects that
// the scripts look up, then adds the scripts in an order in which each Awake finds what it needs.
// Meshes are blank placeholders with the names that ActorControl expects.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Anima2D;
using UnityEngine;
using UnityEngine.UI;

public static class Layouts
{
	/// <summary>
	/// Root names of the characters; ActorManager.GetActor finds each one by the actor name of a
	/// line.
	/// </summary>
	static readonly string[] actors = { "Me", "Anna" };
	static readonly string[] sounds = { "Rain", "Door" };
	/// <summary>
	/// Nested paths such as "Head/LipUp" reuse the Head object that Make has already built.
	/// </summary>
	static readonly string[] slots = { "Body", "ArmL", "ArmR", "Bottom", "Necklace", "Glasses", "Head", "Head/LipUp", "Head/LipDown",
		"Head/Eyes/LidRight", "Head/Eyes/LidLeft", "Head/Eyes/EyeClosedR", "Head/Eyes/EyeClosedL",
		"Head/Hair/HairBack", "Head/Hair/HairFront", "Head/Hair/HairLocks", "Head/Hair/HairExtra" };
	/// <summary>
	/// Suffixes of the make-up meshes: each style gets one mesh per entry, such as "Style1LipUp".
	/// </summary>
	static readonly string[] makeUpSlots = { "LipUp", "LipDown", "LidRight", "LidLeft", "EyeClosedR", "EyeClosedL", "Head" };

	public static void Register()
	{
		// Each scene name maps to its builder; the loops give scene_0 to scene_2 and EndMenu_1 to
		// EndMenu_2.
		Runner.layouts["Start"] = Start;
		Runner.layouts["MainMenu"] = MainMenu;
		Runner.layouts["Test"] = Test;
		for (int i = 0; i <= 2; i++)
		{
			Runner.layouts["scene_" + i] = Story;
		}
		for (int i = 1; i <= 2; i++)
		{
			Runner.layouts["EndMenu_" + i] = EndMenu;
		}
	}

	/// <summary>
	/// "Component.Method [argument]" calls that public method, with a string or int argument, on the
	/// first such component of the loaded scenes, as a Button's OnClick does, then runs 1 s of
	/// frames; "wait N" runs N s.
	/// </summary>
	public static void Tap(string tap)
	{
		// The count of 2 keeps everything after the first space as one argument:
		// "StoryManager.ChooseAnswer 1" gives the words "StoryManager.ChooseAnswer" and "1".
		string[] words = tap.Trim().Split(new[] { ' ' }, 2);
		string argument = words.Length > 1 ? words[1] : null;
		try
		{
			if (words[0] == "wait")
			{
				// A "wait" with no number throws here; the catch below logs it, and the 1 s run
				// still follows.
				Runner.Run(float.Parse(argument, CultureInfo.InvariantCulture));
				return;
			}
			string[] names = words[0].Split('.');
			// The type is looked up in the game's assembly, and an unknown name throws. A tap with
			// no dot fails when names[1] is read. The catch logs both cases.
			Component component = Runner.Find(typeof(Aplikacija).Assembly.GetType(names[0], true));
			MethodInfo method = component == null ? null : component.GetType().GetMethod(names[1]);
			if (method == null)
			{
				Debug.LogError("Tap " + tap + ": no such component or method in the loaded scenes");
			}
			else
			{
				// An int parameter gets the argument parsed as an int, and any other parameter
				// gets the string as it is. A method with no parameters gets an empty array.
				object[] parameters = method.GetParameters().Select(p => p.ParameterType == typeof(int) ? (object)int.Parse(argument) : argument).ToArray();
				method.Invoke(component, parameters);
			}
		}
		catch (Exception e)
		{
			// Invoke wraps an exception thrown inside the method, so the log shows the game's own
			// exception.
			Exception inner = e is TargetInvocationException ? e.InnerException : e;
			Debug.LogError("Tap " + tap + ": " + inner.GetType().Name + ": " + inner.Message);
		}
		// This runs after success and after failure, so each tap moves time on by 1 s.
		Runner.Run(1);
	}

	/// <summary>
	/// Finds or makes the path of objects under parent; with no parent the first part is a new root.
	/// </summary>
	static GameObject Make(GameObject parent, string path)
	{
		// A part that is already a child is reused, and any other part is created. The first part
		// under a null parent is always a new root, even when a root of that name exists.
		foreach (string part in path.Split('/'))
		{
			Transform child = parent == null ? null : parent.transform.Find(part);
			GameObject next = child == null ? new GameObject(part) : child.gameObject;
			if (child == null && parent != null)
			{
				next.transform.SetParent(parent.transform);
			}
			parent = next;
		}
		return parent;
	}

	static SpriteMesh[] Meshes(string type, params string[] slotNames)
	{
		// Meshes("Casual", "Body", "ArmL") gives meshes named "CasualBody" and "CasualArmL".
		return slotNames.Select(slot => new SpriteMesh { name = type + slot }).ToArray();
	}

	/// <summary>
	/// A character prefab: the root's Animator shows it, the first grandchild has ActorControl and
	/// an Animator whose layers are the emotions, Talk and StraightEyes.
	/// </summary>
	static GameObject Character(GameObject parent, string name)
	{
		GameObject root = Make(parent, name);
		root.AddComponent<Animator>();
		// The body is the first grandchild (root, then Skeleton, then the body), which is where
		// ActorManager.GetActor reads ActorControl.
		GameObject body = Make(root, "Skeleton/" + name + "Body");
		foreach (string slot in slots)
		{
			Make(body, "Sprites/" + slot).AddComponent<SpriteMeshInstance>();
		}
		Animator anim = body.AddComponent<Animator>();
		// The layers are "Base", then every emotion but the first (Normal), then Talk and
		// StraightEyes. That makes 13 layers, with Neutral at index 1.
		anim.layers = new[] { "Base" }.Concat(Enum.GetNames(typeof(GlobalEnum.ActorEmotion)).Skip(1)).Concat(new[] { "Talk", "StraightEyes" }).ToArray();
		ActorControl actor = body.AddComponent<ActorControl>();
		actor.clothes = new ActorControl.Clothes {
			casual = Meshes("Casual", "Body", "ArmL", "ArmR", "Bottom"),
			elegant = Meshes("Elegant", "Body", "ArmL", "ArmR", "Bottom", "Necklace"),
			sports = Meshes("Sport", "Body", "ArmL", "ArmR", "Bottom"),
			hipster = Meshes("Hipster", "Body", "ArmL", "ArmR", "Bottom", "Glasses"),
			romantic = Meshes("Romantic", "Body", "ArmL", "ArmR", "Bottom", "Necklace") };
		actor.hair = new ActorControl.Hair {
			straight = Meshes("Straight", "HairBack", "HairFront"),
			ponytail = Meshes("Ponytail", "HairBack", "HairFront", "HairExtra"),
			curls = Meshes("Curls", "HairBack", "HairFront", "HairLocks"),
			bun = Meshes("Bun", "HairFront", "HairExtra"),
			doubleBun = Meshes("DoubleBun", "HairFront", "HairExtra", "HairLocks") };
		actor.makeUp = new ActorControl.MakeUp {
			noMakeUp = Meshes("NoMakeUp", makeUpSlots),
			style1 = Meshes("Style1", makeUpSlots),
			style2 = Meshes("Style2", makeUpSlots),
			style3 = Meshes("Style3", makeUpSlots),
			style4 = Meshes("Style4", makeUpSlots) };
		return root;
	}

	static void Start()
	{
		GameObject app = new GameObject("Aplikacija");
		foreach (string sound in sounds)
		{
			// The sound children exist before SoundManager, which finds each one by its name.
			Make(app, sound).AddComponent<AudioSource>();
		}
		// Aplikacija comes first: its Awake reads the book and the saved place, and its Start
		// loads MainMenu.
		app.AddComponent<Aplikacija>();
		app.AddComponent<EscapeButton>();
		app.AddComponent<NotificationLogic>();
		app.AddComponent<SoundManager>();
	}

	/// <summary>
	/// The Canvas of every scene but Start, with the transition cover; the scripts come after.
	/// </summary>
	static GameObject Canvas()
	{
		GameObject canvas = Make(null, "Canvas");
		// Every layout adds its scripts only after this Canvas and its children exist.
		Make(canvas, "Panel/TransitionCover").AddComponent<Animator>();
		return canvas;
	}

	static GameObject Prefab(string name)
	{
		GameObject prefab = new GameObject(name);
		prefab.prefab = true;
		return prefab;
	}

	static void MainMenu()
	{
		GameObject canvas = Canvas();
		Make(canvas, "NativeAdsMasterHolder/NativeAdsScrollHolder");
		foreach (string menu in new[] { "StartLanguage", "MainMenu", "Chapters", "InsertName" })
		{
			// The Animator goes on before Menu, whose IsOpen reads it. The second Make finds the
			// same child.
			Make(canvas, menu).AddComponent<Animator>();
			Make(canvas, menu).AddComponent<Menu>();
		}
		Make(canvas, "MainMenu/NativeAdsHolder");
		GameObject row = Prefab("ChapterItem");
		row.AddComponent<Text>();
		row.AddComponent<ScrolItemChapter>();
		// The row needs Text, because OpenScroll clones it and SetData writes the status into that
		// Text.
		Make(canvas, "Chapters/ChapterScroll/Scroll").AddComponent<ScrollManager>().itemChapter = row;

		GameObject cover = Prefab("NativeAdCover");
		Make(cover, "Content");
		// NativeManager is added before the ads start, because NativeAdTest.Start looks it up on
		// "Canvas".
		NativeManager nativeManager = canvas.AddComponent<NativeManager>();
		nativeManager.nativeCoverPrefab = cover.AddComponent<NativeAdTest>();
		// A cover starts its refresh wait as soon as it loads.
		nativeManager.nativeCoverPrefab.isCover = true;
		nativeManager.nativeIconPrefab = Prefab("NativeAd").AddComponent<NativeAdTest>();
		nativeManager.listScrollIems = new System.Collections.Generic.List<GameObject>();
		// MenuManager, NativeManager and ScenaControler share the Canvas object, because
		// MenuManager finds the other two with GetComponent.
		canvas.AddComponent<MenuManager>();
		ScenaControler scenaControler = canvas.AddComponent<ScenaControler>();
		scenaControler.btnRemoveAds = Make(canvas, "MainMenu/ButtonRemoveAds").AddComponent<Button>();
		scenaControler.btnRestore = Make(canvas, "MainMenu/ButtonRestore").AddComponent<Button>();
	}

	static void Story()
	{
		GameObject canvas = Canvas();
		GameObject story = new GameObject("Story");
		story.AddComponent<Animator>();
		// The prologue starts hidden until BackgroundController.SetPrologue(1).
		Make(story, "Prologue").SetActive(false);
		Make(story, "Clock").AddComponent<Animator>();
		// ActorManager.ClockSet finds the hands by these paths.
		Make(story, "Clock/HourHand");
		Make(story, "Clock/MinuteHand");
		foreach (string actor in actors)
		{
			Character(story, actor);
		}
		// ActorManager and the Story Animator already exist when StoryManager is added, so its
		// Awake finds them. Its Text fields are set afterwards, before its Start first writes
		// them.
		ActionManager actionManager = story.AddComponent<ActionManager>();
		actionManager._actorManager = story.AddComponent<ActorManager>();
		actionManager._backgroundController = story.AddComponent<BackgroundController>();
		actionManager._storyManager = story.AddComponent<StoryManager>();
		actionManager._storyManager.textDialogue = Make(canvas, "Dialogue").AddComponent<Text>();
		actionManager._storyManager.textChoices = Make(canvas, "Choices").AddComponent<Text>();
		canvas.AddComponent<MenuManager>();
		canvas.AddComponent<ScenaControler>();
	}

	static void EndMenu()
	{
		GameObject canvas = Canvas();
		// This is the end menu's button for the next chapter, built like a chapter row.
		GameObject button = Make(canvas, "MainMenu/ButtonEmpty");
		button.AddComponent<Text>();
		button.AddComponent<ScrolItemChapter>();
		canvas.AddComponent<MenuManager>();
		canvas.AddComponent<ScenaControler>();
	}

	static void Test()
	{
		GameObject panel = new GameObject("TestPanel");
		// The test characters are roots, with no Story parent.
		GameObject[] characters = actors.Select(actor => Character(null, actor)).ToArray();
		panel.AddComponent<ScriptForTesting>().characters = characters;
	}
}
