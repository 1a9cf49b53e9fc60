/*
 * Executes scripted story actions: DoAction maps each action's function name to a call on the
 * actor, background or story managers, the static SoundManager, analytics or GlobalVariables.
 * String parameters are passed along by position.
 */
using UnityEngine;

public class ActionManager : MonoBehaviour {
	
	public ActorManager _actorManager;
    public BackgroundController _backgroundController;
	public StoryManager _storyManager;


	/// <summary>
	/// Parameters are read from listParameter by position with no count check, so each case needs
	/// at least as many entries as it indexes. A null function only logs a message, and an unknown
	/// one logs an error and does nothing else.
	/// </summary>
	public void DoAction(ActionStory action)
	{
		if(action.function != null)
		{

			switch (action.function){
				case "Prologue":
					SetPrologue(action.listParameter[0]);
					break;
				case "ChangeClothes":
					ChangeClothes(action.listParameter[0]);
				    break;
				case "ChangeHairstyle":
					_actorManager.ChangeHairStyle(action.listParameter[0], "Me");
				    break; 
				case "ChangeMakeUp":
					_actorManager.ChangeMakeUpStyle(action.listParameter[0], "Me");
				    break; 
				case "AnimationActor":
					AnimationActor(action.listParameter[0]);
					break;
				case "AnimationActorStop":
					AnimationActor(action.listParameter[0]);
					_actorManager.AnimationActorCurrActor();
					break;
				case "PhotoAnim":
					_storyManager.PhotoAnimation();
					break;
				case "FoundItem":
					_storyManager.FoundItem();
					break;
				case "Unconscios":
					_storyManager.UnconsciousAnimation();
					break;
				case "MomentAnim":
					_storyManager.MomentAnimation();
					break;
				case "Moment2Anim":
					_storyManager.Moment2Animation();
					break;
				case "MomentAnimShare":
					_storyManager.MomentAnimationShare();
					break;
				case "SoundOn":
					SoundManager.SoundAction(action.listParameter[0]);
					break;
				case "SoundOff":
					SoundManager.SoundStopAction(action.listParameter[0]);
					break;
				case "AnalitcStoryItem":
					// Builds a pipe-separated event name from the first two parameters, e.g. scene
					// "07" and item "3" give "StoryItem|scene|07|item|3".
					RewardAndInterstitialAds.Instance.FlurryEvent("StoryItem|scene|"+ action.listParameter[0] + "|item|" + action.listParameter[1]);
                break;
				case "NextScene":
					GlobalVariables.SetNextScene(action.listParameter[0]);
					break;
				case "ClockSet":
					// Both parameters go through int.Parse, so non-numeric text throws
					// FormatException before the clock is touched.
					_actorManager.ClockSet(int.Parse(action.listParameter[0]),int.Parse(action.listParameter[1]));
					break;
				case "ClockAnima":
					// Only the exact string "On" starts the clock animation; anything else,
					// including "on", passes false.
					_actorManager.AnimationClock(action.listParameter[0] == "On");
					break;
				case "ShowChoiceser":
					_storyManager.ShowChoiceser();
					break;
				default:
					Debug.LogError("Ne postoji HANDLER za funkciju : " + action.function);
				break;
		}
		}else{
			Debug.Log("Nema akcije za ovaj deo price!!!");
		}
	}

	private void ChangeClothes(string typeClothe)
	{
		_actorManager.ChangeClothes(typeClothe, "Me");
	}

	private void ChangeClothesOther(string typeClothe, string actor)
	{
		_actorManager.ChangeClothes(typeClothe, actor);
	}

	/// <summary>
	/// The animation name is handed over through GlobalVariables.strAnimActor rather than as an
	/// argument, so it has to be written before AnimationActorCurrActor runs.
	/// </summary>
	private void AnimationActor(string anima)
	{
		GlobalVariables.strAnimActor = anima;
		_actorManager.AnimationActorCurrActor();
	}

	/// <summary>
	/// Maps "On" to 1 and every other value to 0.
	/// </summary>
	private void SetPrologue(string status)
	{
        if (status == "On") {
            _backgroundController.SetPrologue(1);
        }else{
            _backgroundController.SetPrologue(0);
        }

	}

}
