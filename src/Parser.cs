/*
 * Loads the story from XML. ReadXMLBook fills GlobalVariables.storyBook with chapters, scene stubs
 * and actor data, and ReadXMLScene fills one scene's story items from a cached or bundled file.
 * Each storyItem element becomes a Narator, StoryLine or Choices object through helpers that all
 * build Line objects with GetLine. Static fields carry per-scene state between these helpers:
 * ReadXMLScene resets the word counter and item index and sets the scene suffix before parsing,
 * and the helpers read them to tag items with analytics actions and to count words.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Linq;


public class Parser
{

	/// <summary>
	/// Holds the scene name without its first six characters and is reused in every analytics
	/// action of the current scene.
	/// </summary>
	private static string sceneName = string.Empty;
	/// <summary>
	/// Index of the story item being parsed; it advances only for items actually added to the
	/// scene.
	/// </summary>
	private static int storyItemNum;
	/// <summary>
	/// Running word count for the current scene, reset by ReadXMLScene and increased by every
	/// GetLine call.
	/// </summary>
	private static int test_sceneNumWord;


	public Parser ()
	{

	}

	/// <summary>
	/// The actor and emotion attributes are required; a missing one throws NullReferenceException
	/// on .Value. The optional action attribute holds several actions separated by '#', each parsed
	/// by ActionStory.SetAction in order.
	/// </summary>
	private static Line GetLine( XElement xmlLine)
	{
		Line line = new Line();
		line.actor = xmlLine.Attribute("actor").Value;
		line.textLine = xmlLine.Value;

		line.emotion = (GlobalEnum.ActorEmotion)ActorControl.GetEnumType(xmlLine.Attribute("emotion").Value, typeof(GlobalEnum.ActorEmotion));

		if(xmlLine.Attribute("action") != null){
			string[] actions = xmlLine.Attribute("action").Value.Split('#');
			foreach(string str in actions)
			{
				ActionStory action = new ActionStory();
				action.SetAction(str);
				line.actions.Add(action);
			}
		}

		// brojanje reci
		string tempTL = line.textLine.Replace(" a ", " ");
		tempTL = tempTL.Replace(" the ", " ");
		tempTL = tempTL.Replace(" -", string.Empty);
		tempTL = tempTL.Replace("... ", string.Empty);
		tempTL = tempTL.Replace(" ...", string.Empty);
		tempTL = tempTL.Replace(" ****", string.Empty);
		tempTL = tempTL.Replace("**** ", string.Empty);
		tempTL = tempTL.Replace("##", string.Empty);
		tempTL = tempTL.Replace("#", string.Empty);
		tempTL = tempTL.Replace("  ", " ");
		tempTL = tempTL.Replace(" Anna's", string.Empty);
		tempTL = tempTL.Replace(" Anna", string.Empty);
		tempTL = tempTL.Replace(" Steven's", string.Empty);
		tempTL = tempTL.Replace(" Steven", string.Empty);
		tempTL = tempTL.Replace(" Michael's", string.Empty);
		tempTL = tempTL.Replace(" Michael", string.Empty);
		string[] arrWords = tempTL.Split(' ');

		test_sceneNumWord += arrWords.Length;

		return line;
	}


	/// <summary>
	/// tex, idResponse and the answer text are required, and idResponse must parse as an int.
	/// Actions use the same '#'-separated format as lines.
	/// </summary>
	private static Answer GetAnswer(XElement xmlAnswer)
	{
		Answer answer = new Answer();
		answer.tex = xmlAnswer.Attribute("tex").Value;
		answer.idResponse = int.Parse(xmlAnswer.Attribute("idResponse").Value);
		answer.textAnswer = xmlAnswer.Value;
		
		if(xmlAnswer.Attribute("action") != null){
			string[] actions = xmlAnswer.Attribute("action").Value.Split('#');
			foreach(string str in actions)
			{
				ActionStory action = new ActionStory();
				action.SetAction(str);
				answer.actions.Add(action);
			}
		}
		
		return answer;
	}

	private static Response GetResponse(XElement xmlResponse)
	{
		Response response = new Response();
		response.index = int.Parse(xmlResponse.Attribute("index").Value);
		IEnumerable<XElement> linesResponse = xmlResponse.Elements("line");
		foreach (var lineResponse in linesResponse)
		{
			// inicijalizacija line
			Line tempLine = GetLine(lineResponse);
			response.listLines.Add(tempLine);
		}
		return response;
	}


	private static Narator GetNarator(XElement xmlNarator)
	{
		Narator narator = new Narator();
		bool isFirst = true;

		IEnumerable<XElement> linesNarator = xmlNarator.Elements("line");
		foreach (var lineNarator in linesNarator)
		{
			// inicijalizacija line
			Line tempLine = GetLine(lineNarator);
			narator.listLines.Add(tempLine);
			// Only the first line gets the analytics action, tagged with the scene suffix and this
			// item's index. ActionManager's AnalitcStoryItem case sends its first two parameters
			// as scene and item.
			if(isFirst){
				ActionStory act = new ActionStory();
				act.SetAction("AnalitcStoryItem_" + sceneName + "_" + storyItemNum);
				tempLine.actions.Add(act);
				isFirst = false;
			}
		}
		return narator;
	}

    private static StoryLine GetStoryLine(XElement xmlStoryLine)
    {
        StoryLine storyLine = new StoryLine();
        bool isFirst = true;

        IEnumerable<XElement> linesStoryLine = xmlStoryLine.Elements("line");
        foreach (var lineStory in linesStoryLine)
        {
			// dodavanje linije 
			Line tempLine = GetLine(lineStory);
			storyLine.listLines.Add(tempLine);
			// Uses the same first-line analytics tagging as narrator items.
			if(isFirst){
				ActionStory act = new ActionStory();
				act.SetAction("AnalitcStoryItem_" + sceneName+ "_" + storyItemNum);
				tempLine.actions.Add(act);
				isFirst = false;
			}
        }

        return storyLine;
    }

	private static Choices GetChoices(XElement xmlChoices)
    {
        Choices choices = new Choices();

        // dodavanje pitanja
        XElement xmlQuestion = xmlChoices.Element("question");
        // The question line carries the item's analytics action; response lines get none.
        choices.question = GetLine(xmlQuestion);
		ActionStory act1 = new ActionStory();
		act1.SetAction("AnalitcStoryItem_" + sceneName+ "_" + storyItemNum);
		choices.question.actions.Add(act1);


        // dodavanje responsaa zajedno sa linijama
        IEnumerable<XElement> xmlResponses = xmlChoices.Elements("storyItem");
        foreach (var xmlr in xmlResponses)
        {
            // dodavanje response
            Response response = GetResponse(xmlr);
            choices.listResponses.Add(response);
        }

         // dodavanje anwers
        IEnumerable<XElement> xmlAnswers = xmlChoices.Elements("answer");
        foreach (var xmla in xmlAnswers)
        {
			// ucitavanje answera
			Answer answer = GetAnswer(xmla);
			choices.listAnswers.Add(answer);

			// provera da se u zadatom responsu nalazi dati answer
			if(answer.idResponse < 0 || answer.idResponse >= choices.listResponses.Count)
			{
				Debug.LogError("Ne postoji responese: " + answer.idResponse);
			}
        }



        return choices;
    }




	/// <summary>
	/// Chapters are appended to storyBook, so a second call adds them again.
	/// </summary>
	public static void ReadXMLBook()
	{

        TextAsset allBookText = (TextAsset) Resources.Load("XML/StoryBook");
		XElement xmlBook = XElement.Parse(allBookText.ToString());

		IEnumerable<XElement> chapters = xmlBook.Elements("chapter");
		// citanje iz fajla -  chapter
		foreach (var chapter in chapters){
			StoryChapter tempChapter = new StoryChapter();

			tempChapter.name = chapter.Attribute("name").Value;
			GlobalEnum.ChapterStatus state = (GlobalEnum.ChapterStatus)ActorControl.GetEnumType(chapter.Attribute("state").Value, typeof(GlobalEnum.ChapterStatus));

			if(state != GlobalEnum.ChapterStatus.Promotion)
			{
				// UCITAVANJE STATUSA POGLAVLJA
				int status = GlobalVariables.GetChapterStatus( int.Parse(tempChapter.name)-1);
				if(status < 0)
				{
					tempChapter.state = state;   
				}else{
					tempChapter.state = (GlobalEnum.ChapterStatus)status;
				}

				// citanje iz fajla -  scene
				IEnumerable<XElement> scenes = chapter.Elements("scene");
				foreach (var scene in scenes){
					// Scenes get only their names and character counts here; their story items are
					// filled by ReadXMLScene.
					string sceneName = scene.Attribute("name").Value;
					int numOfCharacter = int.Parse(scene.Attribute("numOfCharacter").Value);
					
					StoryScene tempScene = new StoryScene();
					tempScene.nameChapter = tempChapter.name;
					tempScene.nameScene = sceneName;
					tempScene.numOfCharacter = numOfCharacter;
					tempChapter.listStoryScene.Add(tempScene);
				}
			}else{
				// Promotion chapters have no scenes and require linkgp and linkios elements with
				// url attributes.
				tempChapter.state = state;
				tempChapter.linkgp = chapter.Element("linkgp").Attribute("url").Value;
				tempChapter.linkios = chapter.Element("linkios").Attribute("url").Value;
			}
			
			GlobalVariables.storyBook.listChapter.Add(tempChapter);
		}


		// citanje iz fajla -  actor
		IEnumerable<XElement> actors = xmlBook.Elements("actor");
		foreach (var actor in actors){
			string actorName = actor.Attribute("name").Value;
			string actorTextureName = actor.Attribute("texture").Value;
			int actorIsAnima2D =int.Parse(actor.Attribute("isAnima2D").Value);

			ActorData temp = new ActorData(actorName, actorTextureName, actorIsAnima2D);
			GlobalVariables.storyBook.dicActorsData.Add(temp.name, temp);
		}
	}


	public static void ReadXMLScene(StoryScene tempScene)
	{
		// The path is chapter/language/scene+language, e.g. chapter "2", language "En" and scene
		// "Scene_0103" give "2/En/Scene_0103En".
		string nameXML = tempScene.nameChapter + "/" +  GlobalVariables.strMyLanguage + "/" + tempScene.nameScene + GlobalVariables.strMyLanguage;
		// provera da li je lista items prazna
		if(tempScene.listStoryItems.Count > 0)
		{
			Debug.LogError("lista je puna " + tempScene.listStoryItems.Count);
			return;
		}

		// postavljanje vrednosti koje ce se korstiti za proveru compliancy-ja
		test_sceneNumWord = 0;

		// postavljanje item numbera za analitiku
		storyItemNum = 0;
		sceneName = tempScene.nameScene;
		// Drops the first six characters, e.g. "Scene_0103" leaves "0103"; names shorter than six
		// characters throw ArgumentOutOfRangeException.
		sceneName = sceneName.Substring(6);


		string text;
		// provera da li postoji fajl
		if(System.IO.File.Exists(Application.temporaryCachePath + "/" + nameXML + ".xml"))
		{
		    Debug.Log("FAJL " + sceneName + " POSTOJI, UCITAVAM IZ TEMPA");
			text = System.IO.File.ReadAllText(Application.temporaryCachePath + "/" + nameXML + ".xml");
		}else{
			Debug.Log("FAJL " + sceneName + " NE POSTOJI, UCITAVAM IZ LOKALA");
			TextAsset tempSceneText = (TextAsset) Resources.Load("XML/" + nameXML);
			text = tempSceneText.ToString();
		}


		XElement xmlScene = XElement.Parse(text);

		// citanje iz fajla
		IEnumerable<XElement> storyItems = xmlScene.Elements("storyItem");
		foreach (var storyItem in storyItems){

			string typeStoryItem = storyItem.Attribute("type").Value;
			GlobalEnum.StoryItemType typeItem = (GlobalEnum.StoryItemType)ActorControl.GetEnumType(typeStoryItem, typeof(GlobalEnum.StoryItemType));

			// FORMIRANJE STORY ITEMA
			StoryItem tempStoryItem = null;
			switch(typeItem)
			{
			case GlobalEnum.StoryItemType.Narator:
				tempStoryItem = GetNarator(storyItem);
				break;
           	case GlobalEnum.StoryItemType.StoryLine: 
                tempStoryItem = GetStoryLine(storyItem);
                    break;
			case GlobalEnum.StoryItemType.Choices: 
				tempStoryItem = GetChoices(storyItem);
                   break;
			case GlobalEnum.StoryItemType.ChoicesCustomization: 
				tempStoryItem = GetChoices(storyItem);
				// Customization choices are parsed like plain choices, and only their type is
				// relabeled afterwards.
				tempStoryItem.type = GlobalEnum.StoryItemType.ChoicesCustomization;
				break;
			case GlobalEnum.StoryItemType.TheEnd:
				Debug.Log("Preskacemo THE END, sekciju, ipak nam nije potrebna");
				// TheEnd items skip the add below, so they neither enter the list nor advance
				// storyItemNum.
				continue;
			default:
				Debug.LogError("Nije ni jedan od tipova: " + typeStoryItem);
				// An unknown type stops parsing and keeps the items read so far.
				return;
			}


			tempScene.listStoryItems.Add(tempStoryItem);
			storyItemNum++;
		}

	}
}
