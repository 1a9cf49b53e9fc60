using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the book's current scene: NextLine is the tap on the dialogue, ChooseAnswer the tap on an
/// answer of a choice.
/// </summary>
public class StoryManager : MonoBehaviour {

	public Text textDialogue;
	public Text textChoices;

	private ActionManager actionManager;
	private ActorManager actorManager;
	private Animator anim;
	private StoryScene scene;
	private int itemNum = -1;
	private List<Line> listLines = new List<Line>();
	private int lineNum;
	/// <summary>
	/// The choice whose question is shown; its answers wait for ChooseAnswer.
	/// </summary>
	private Choices choices;

	void Awake()
	{
		actionManager = GetComponent<ActionManager>();
		actorManager = GetComponent<ActorManager>();
		anim = GetComponent<Animator>();
	}

	void Start()
	{
		scene = GlobalVariables.storyBook.GetCurrentScene();
		Parser.ReadXMLScene(scene);
		NextLine();
	}

	public void NextLine()
	{
		if (choices != null)
		{
			ShowChoiceser();
			return;
		}
		// sledeci item kada su linije itema ili odgovora procitane
		while (lineNum >= listLines.Count)
		{
			itemNum++;
			if (itemNum >= scene.listStoryItems.Count)
			{
				EndScene();
				return;
			}
			lineNum = 0;
			StoryItem item = scene.listStoryItems[itemNum];
			if (item is Choices)
			{
				choices = (Choices)item;
				ShowLine(choices.question);
				return;
			}
			listLines = ((StoryLine)item).listLines;
		}
		ShowLine(listLines[lineNum++]);
	}

	public void ShowChoiceser()
	{
		List<string> answers = new List<string>();
		for (int i = 0; i < choices.listAnswers.Count; i++)
		{
			Answer answer = choices.listAnswers[i];
			string text = i + ": " + answer.textAnswer;
			if (choices.type == GlobalEnum.StoryItemType.ChoicesCustomization)
			{
				text += " (" + answer.tex + ")";
			}
			answers.Add(text);
		}
		textChoices.text = string.Join(" | ", answers);
	}

	/// <summary>
	/// Runs the answer's actions, then plays the lines of its response before the next item.
	/// </summary>
	public void ChooseAnswer(int index)
	{
		Answer answer = choices.listAnswers[index];
		listLines = choices.listResponses[answer.idResponse].listLines;
		lineNum = 0;
		choices = null;
		textChoices.text = string.Empty;
		DoActions(answer.actions);
		NextLine();
	}

	private void ShowLine(Line line)
	{
		actorManager.SetCurrentActor(line.actor, line.emotion);
		textDialogue.text = line.actor + ": " + line.textLine;
		DoActions(line.actions);
	}

	private void DoActions(List<ActionStory> actions)
	{
		foreach (ActionStory action in actions)
		{
			actionManager.DoAction(action);
		}
	}

	/// <summary>
	/// A NextScene action has moved the book to another scene, else the chapter is over.
	/// </summary>
	private void EndScene()
	{
		ScenaControler scenaControler = GameObject.Find("Canvas").GetComponent<ScenaControler>();
		if (GlobalVariables.storyBook.GetCurrentScene() != scene)
		{
			scenaControler.GoToNextScene();
		}
		else
		{
			scenaControler.GoToEndMenu();
		}
	}

	public void PhotoAnimation()
	{
		anim.SetTrigger("Photo");
	}

	public void FoundItem()
	{
		anim.SetTrigger("FoundItem");
	}

	public void UnconsciousAnimation()
	{
		anim.SetTrigger("Unconscious");
	}

	public void MomentAnimation()
	{
		anim.SetTrigger("Moment");
	}

	public void Moment2Animation()
	{
		anim.SetTrigger("Moment2");
	}

	public void MomentAnimationShare()
	{
		anim.SetTrigger("MomentShare");
	}
}
