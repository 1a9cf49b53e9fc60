using UnityEngine;

/// <summary>
/// The actors of a story scene are its children, named as in the book, each with its ActorControl
/// on the first grandchild; the "Clock" child holds the clock's hands.
/// </summary>
public class ActorManager : MonoBehaviour {

	private ActorControl currentActor;

	private ActorControl GetActor(string actor)
	{
		Transform actorTransform = transform.Find(actor);
		if (actorTransform == null)
		{
			return null;
		}
		return actorTransform.GetChild(0).GetChild(0).GetComponent<ActorControl>();
	}

	/// <summary>
	/// The line's actor takes its emotion and talks, the one before stops; a name with no actor,
	/// as the narrator's, leaves none talking.
	/// </summary>
	public void SetCurrentActor(string actor, GlobalEnum.ActorEmotion emotion)
	{
		ActorControl nextActor = GetActor(actor);
		if (currentActor != null && currentActor != nextActor)
		{
			currentActor.Talk(false);
		}
		currentActor = nextActor;
		if (currentActor != null)
		{
			currentActor.ChangeEmotion(emotion);
			currentActor.Talk(true);
		}
	}

	public void ChangeClothes(string type, string actor)
	{
		GetActor(actor).SetClothes(type);
	}

	public void ChangeHairStyle(string type, string actor)
	{
		GetActor(actor).SetHair(type);
	}

	public void ChangeMakeUpStyle(string type, string actor)
	{
		GetActor(actor).SetMakeUp(type);
	}

	public void AnimationActorCurrActor()
	{
		currentActor.GetComponent<Animator>().SetTrigger(GlobalVariables.strAnimActor);
	}

	/// <summary>
	/// Clockwise: the hour hand 30° an hour and 0.5° a minute, the minute hand 6° a minute.
	/// </summary>
	public void ClockSet(int hour, int minute)
	{
		transform.Find("Clock/HourHand").localRotation = Quaternion.Euler(new Vector3(0, 0, -(hour % 12 * 30 + minute * 0.5f)));
		transform.Find("Clock/MinuteHand").localRotation = Quaternion.Euler(new Vector3(0, 0, -minute * 6));
		Debug.Log("Sat pokazuje " + hour + ":" + minute);
	}

	public void AnimationClock(bool isOn)
	{
		transform.Find("Clock").GetComponent<Animator>().SetBool("IsOn", isOn);
	}
}
