/*
 * Lets UI buttons drive character prefabs while testing: one character is active at a time, and
 * each call reaches the ActorControl on the first child of its first child to toggle talking or
 * change clothes, hair, make-up or emotion.
 */
using UnityEngine;

public class ScriptForTesting : MonoBehaviour
{
    public GameObject[] characters;
    /// <summary>
    /// Starts at 0, so calls made before ChangeCharacter act on the first character.
    /// </summary>
    int currentCharacter;
    bool talk;

    public void Talk()
    {
        // Each call flips the flag, so alternate calls start and stop talking.
        talk = !talk;
        characters[currentCharacter].transform.GetChild(0).GetChild(0).GetComponent<ActorControl>().Talk(talk);
    }

    public void ChangeClothes(string clothes)
    {
        characters[currentCharacter].transform.GetChild(0).GetChild(0).GetComponent<ActorControl>().SetClothes(clothes);
    }
    public void ChangeHair(string hair)
    {
        characters[currentCharacter].transform.GetChild(0).GetChild(0).GetComponent<ActorControl>().SetHair(hair);
    }
    public void ChangeMakeUp(string makeUp)
    {
        characters[currentCharacter].transform.GetChild(0).GetChild(0).GetComponent<ActorControl>().SetMakeUp(makeUp);
    }
    /// <summary>
    /// Deactivates all characters, then opens the chosen one; an out-of-range id throws after all
    /// are already hidden.
    /// </summary>
    public void ChangeCharacter(int characterId)
    {
        foreach (GameObject character in characters)
        {
            character.SetActive(false);
        }

        characters[characterId].SetActive(true);
        characters[characterId].GetComponent<Animator>().SetBool(MenuManager.anim_isOpen,true);
        currentCharacter = characterId;
    }
    public void ChangeEmotion(string emotion)
    {
        // Unmatched strings keep Neutral, and "Sarcastic" maps to Sarcasm.
        GlobalEnum.ActorEmotion em = GlobalEnum.ActorEmotion.Neutral;
        switch (emotion)
        {
            case "Neutral":
                em = GlobalEnum.ActorEmotion.Neutral;
                break;
            case "Joy":
                em = GlobalEnum.ActorEmotion.Joy;
                break;
            case "ExtremeJoy":
                em = GlobalEnum.ActorEmotion.ExtremeJoy;
                break;
            case "Anger":
                em = GlobalEnum.ActorEmotion.Anger;
                break;
            case "ExtremeAnger":
                em = GlobalEnum.ActorEmotion.ExtremeAnger;
                break;
            case "Sadness":
                em = GlobalEnum.ActorEmotion.Sadness;
                break;
            case "ExtremeSadness":
                em = GlobalEnum.ActorEmotion.ExtremeSadness;
                break;
            case "Startled":
                em = GlobalEnum.ActorEmotion.Startled;
                break;
            case "Surprise":
                em = GlobalEnum.ActorEmotion.Surprise;
                break;
            case "Sarcastic":
                em = GlobalEnum.ActorEmotion.Sarcasm;
                break;
        }

        characters[currentCharacter].transform.GetChild(0).GetChild(0).GetComponent<ActorControl>().ChangeEmotion(em);
    }
}
