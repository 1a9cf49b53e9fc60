/*
 * Drives one character rig: it blends emotion and talking animator layers over time and swaps
 * Anima2D sprite meshes for hair, clothes and make-up. Emotion and talk fades run as coroutines
 * started by string name, so StopCoroutine with the same name can cancel them before a new fade
 * begins. Sprite swaps find child objects under a fixed "Sprites/..." hierarchy by path and assign
 * meshes from the serialized arrays, clearing the hair and clothes slots first. Awake caches the
 * Animator and start position, which later calls rely on.
 */
using UnityEngine;
using System.Collections;
using Anima2D;
using System;

public class ActorControl : MonoBehaviour {


	
	/// <summary>
	/// Each array holds the meshes of one outfit. A mesh's name must be its child path under
	/// Sprites followed by the outfit type, which SetClothes strips to find the slot.
	/// </summary>
	[System.Serializable]
	public class Clothes
	{
		public SpriteMesh[] casual;
		public SpriteMesh[] elegant;
		public SpriteMesh[] sports;
		public SpriteMesh[] hipster;
		public SpriteMesh[] romantic;
	}

	[System.Serializable]
	public class Hair
	{
		public SpriteMesh[] straight;
		public SpriteMesh[] ponytail;
		public SpriteMesh[] curls;
		public SpriteMesh[] bun;
		public SpriteMesh[] doubleBun;
	}

	[System.Serializable]
	public class MakeUp
	{
		public SpriteMesh[] noMakeUp;
		public SpriteMesh[] style1;
		public SpriteMesh[] style2;
		public SpriteMesh[] style3;
		public SpriteMesh[] style4;
	}

	
	public Clothes clothes;
	public Hair hair;
	public MakeUp makeUp;
	
	
	/// <summary>
	/// Nothing assigns this field, so it keeps its default null, and the Remove methods use it to
	/// clear slots.
	/// </summary>
	private SpriteMesh empty;
	
	/// <summary>
	/// emoCurrent is the emotion being faded out and emoToChange the one being faded in;
	/// ChangeEmotion shifts the old target into emoCurrent before taking the new one.
	/// </summary>
	private GlobalEnum.ActorEmotion emoCurrent;
	private GlobalEnum.ActorEmotion emoToChange;
	private static readonly int anim_surpriseTrigger = Animator.StringToHash("SurpriseTrigger");
	private static readonly int anim_startledTrigger = Animator.StringToHash("StartledTrigger");

	
	// Animator
	private Animator anim;


	private Vector3 startPosition;

	/// <summary>
	/// Re-arms the delay, so the first Talk(true) after each enable waits 0.7 s before opening the
	/// Talk layer.
	/// </summary>
	void OnEnable()
	{
		talkDelay = true;
	}
	
	void Awake()
	{
		// Animacije
		anim = GetComponent<Animator>();
		startPosition = transform.localPosition;
	}

	public void ResetLocalPosition() {
		transform.localPosition = startPosition;
	}
	
	/// <summary>
	/// Restarting after StopCoroutine cuts a running fade off at whatever weights it reached, and
	/// the new fade starts again from fixed weights of 1 and 0. Calling twice with the same emotion
	/// only shifts the pair and starts nothing.
	/// </summary>
	public void ChangeEmotion(GlobalEnum.ActorEmotion tempEmo)
	{		
		StopCoroutine("ChangeEmotionWeightSmooth");

		// pomeranje vrednosti
		emoCurrent = emoToChange;
		emoToChange = tempEmo;
	
		// provera da li smo u novu emociju
		if(emoCurrent != emoToChange) 
		{
			StartCoroutine("ChangeEmotionWeightSmooth");
		}
	}
	
	IEnumerator ChangeEmotionWeightSmooth()
	{
		float wCurrent = 1;
		float wToChange = 0;

		if (emoToChange == GlobalEnum.ActorEmotion.Surprise) {
			anim.SetTrigger(anim_surpriseTrigger);
		} else if (emoToChange == GlobalEnum.ActorEmotion.Startled) {
			anim.SetTrigger(anim_startledTrigger);
		}
		
		// Weights move at 1.5 per second, so a full cross-fade takes about 0.67 s. A Normal side
		// is never written. ChangeEmotion starts this only when the two emotions differ, so at
		// least one side moves and the loop ends.
		while(wToChange < 1.01f && wCurrent > -0.01f)
		{
			if(emoToChange != GlobalEnum.ActorEmotion.Normal)
			{
				SetEmoLayer( emoToChange.ToString(), wToChange );
				wToChange += Time.deltaTime * 1.5f;

			}

			if(emoCurrent != GlobalEnum.ActorEmotion.Normal)
			{

				SetEmoLayer( emoCurrent.ToString(), wCurrent );
				wCurrent -= Time.deltaTime * 1.5f;
			}
			yield return null;
		}

		// Snaps to exact end values, since the loop can overshoot by up to one frame's step.
		SetEmoLayer( emoToChange.ToString(), 1 );
		SetEmoLayer( emoCurrent.ToString(), 0 );

		yield return null;
	}

	private void SetEmoLayer(string layerName, float w)
	{
		int layerNumber = anim.GetLayerIndex(layerName);
		anim.SetLayerWeight(layerNumber, w);
	}

	private float GetEmoLayer(string layerName)
	{
		int layerNumber = anim.GetLayerIndex(layerName);
		return anim.GetLayerWeight(layerNumber);
	}

	
	/// <summary>
	/// Returns the position of type in Enum.GetNames, and callers cast that position back to the
	/// enum. This matches the enum value only for enums numbered 0, 1, 2... in declaration order.
	/// An unknown name logs an error and returns the name count, e.g. 5 for a five-name enum.
	/// </summary>
	public static int GetEnumType(string type, System.Type enumType)
	{
		string[] enums = System.Enum.GetNames(enumType);
		int numType = 0;
		foreach(string str in enums)
		{
			if (str.Equals(type))
			{
				return numType;
			}
			numType ++;
		}
		Debug.LogError("GetEnumType : _" + type + "_");
		return numType;
	}
	
	
	//************************************ Mijenjanje Emocija ***********************************

	private string singleLayer = "none";
	private float singleLayerSpeed = 1;

	IEnumerator ChangeSingleWeightSmoothON()
	{
		// Surprise and Startled fire a trigger animation in ChangeEmotionWeightSmooth, so the
		// single-layer fade waits one second first.
		if(emoToChange == GlobalEnum.ActorEmotion.Surprise || emoToChange == GlobalEnum.ActorEmotion.Startled)
		{
			yield return new WaitForSeconds(1.0f);
		}
		// Starts from the layer's current weight, so a fade-in that interrupts a fade-out resumes
		// from there instead of jumping to 0.
		float w = GetEmoLayer(singleLayer);

		while (w < 1.01f) {
			SetEmoLayer (singleLayer, w);
			if (singleLayer == "Talk") {
				SetEmoLayer ("StraightEyes", w);
			}
			// With Talk's speed of 4 the rate is 2 per second, so going from 0 to 1 takes about
			// half a second.
			w += Time.deltaTime * 0.5f * singleLayerSpeed;
			yield return null;
		}

		
		SetEmoLayer (singleLayer, 1);
		yield return null;

	}

	IEnumerator ChangeSingleWeightSmoothOFF()
	{
		float w = GetEmoLayer(singleLayer);
		while (w > -0.01f) {
			SetEmoLayer (singleLayer, w);
			if (singleLayer == "Talk") {
				SetEmoLayer ("StraightEyes", w);
			}
			w -= Time.deltaTime * 0.5f * singleLayerSpeed;

			yield return null;

		}
		
		SetEmoLayer (singleLayer, 0);
		
		yield return null;
		
	}

	IEnumerator MomentTalkDelay()
	{
		yield return new WaitForSeconds(0.7f);
		StartCoroutine("ChangeSingleWeightSmoothON");
	}

	private bool talkDelay = true;

	/// <summary>
	/// Each call stops all three talk coroutines before starting one, so only a single fade drives
	/// the Talk and StraightEyes layers at a time.
	/// </summary>
	public void Talk (bool isOn) {

		singleLayerSpeed = 4;
		singleLayer = "Talk";
		if(isOn){
			StopCoroutine("ChangeSingleWeightSmoothON");
			StopCoroutine("ChangeSingleWeightSmoothOFF");
			StopCoroutine("MomentTalkDelay");
			if(talkDelay){
				StartCoroutine("MomentTalkDelay");
				talkDelay = false;
			}else{
				StartCoroutine("ChangeSingleWeightSmoothON");
			}
		}else{
			StopCoroutine("ChangeSingleWeightSmoothOFF");
			StopCoroutine("ChangeSingleWeightSmoothON");
			StopCoroutine("MomentTalkDelay");
			StartCoroutine("ChangeSingleWeightSmoothOFF");
		}
	}



	//************************************ Mijenjanje frizura ***********************************
	public void SetHair( string type)
	{
		// Unknown types fall back to the straight set and rewrite type to "Straight", so the name
		// stripping below still matches.
		SpriteMesh[] currentHair = hair.straight;
		
		switch (type)
		{
		case "Straight":
			currentHair = hair.straight;
			break;
		case "Ponytail":
			currentHair = hair.ponytail;
			break;
		case "Curls":
			currentHair = hair.curls;
			break;
		case "Bun":
			currentHair = hair.bun;
			break;
		case "DoubleBun":
			currentHair = hair.doubleBun;
			break;
		default:
			type = "Straight";
			break;
		}
		
		// reset haira
		RemoveHair();
		
		foreach(SpriteMesh sm in currentHair)
		{
			// A mesh named "HairFrontCurls" with type "Curls" becomes "HairFront", the child under
			// Sprites/Head/Hair that receives it. If no child has that name, Find returns null and
			// the GetComponent call throws.
			string name = sm.name.Replace(type, string.Empty);
			
			SpriteMeshInstance smiHair = transform.Find("Sprites/Head/Hair/" + name).GetComponent<SpriteMeshInstance>();
			smiHair.spriteMesh = sm;
		}
	}
	
	private void RemoveHair()
	{
		transform.Find("Sprites/Head/Hair/HairBack/").GetComponent<SpriteMeshInstance>().spriteMesh = empty;
		transform.Find("Sprites/Head/Hair/HairFront/").GetComponent<SpriteMeshInstance>().spriteMesh = empty;
		transform.Find("Sprites/Head/Hair/HairLocks/").GetComponent<SpriteMeshInstance>().spriteMesh = empty;
		transform.Find("Sprites/Head/Hair/HairExtra/").GetComponent<SpriteMeshInstance>().spriteMesh = empty;
	}
	
	//************************************ Mijenjanje ODECE ***********************************
	public void SetClothes(string type)
	{
		SpriteMesh[] currentClothes = clothes.casual;
		
		switch (type)
		{
		case "Casual":
			currentClothes = clothes.casual;
			break;
		case "Elegant":
			currentClothes = clothes.elegant;
			break;
		case "Sport":
			currentClothes = clothes.sports;
			break;
		case "Hipster":
			currentClothes = clothes.hipster;
			break;
		case "Romantic":
			currentClothes = clothes.romantic;
			break;
		default:
			type = "Casual";
			break;
		}
		
		// reset odece
		RemoveClothes();
		
		foreach(SpriteMesh sm in currentClothes)
		{
			// Uses the same naming rule as hair, but paths are relative to Sprites, e.g.
			// "BodyElegant" with "Elegant" gives Sprites/Body.
			string name = sm.name.Replace(type, string.Empty);
			
			SpriteMeshInstance smiClothes = transform.Find("Sprites/" + name).GetComponent<SpriteMeshInstance>();
			smiClothes.spriteMesh = sm;
		}
	}
	
	private void RemoveClothes()
	{
		transform.Find("Sprites/Body/").GetComponent<SpriteMeshInstance>().spriteMesh = empty;
		transform.Find("Sprites/ArmL/").GetComponent<SpriteMeshInstance>().spriteMesh = empty;
		transform.Find("Sprites/ArmR/").GetComponent<SpriteMeshInstance>().spriteMesh = empty;
		transform.Find("Sprites/Bottom/").GetComponent<SpriteMeshInstance>().spriteMesh = empty;
		transform.Find("Sprites/Necklace/").GetComponent<SpriteMeshInstance>().spriteMesh = empty;
		transform.Find("Sprites/Glasses/").GetComponent<SpriteMeshInstance>().spriteMesh = empty;
	}

	//************************************ Mijenjanje Make up-a ***********************************
	public void SetMakeUp(string type)
	{
		// An unrecognized type keeps style1. Every make-up array needs at least seven meshes in
		// this fixed order: upper lip, lower lip, right lid, left lid, right closed eye, left
		// closed eye, head.
		SpriteMesh[] currentMakeUp = makeUp.style1;
		
		switch (type)
		{
		case "NoMakeUp":
			currentMakeUp = makeUp.noMakeUp;
			break;
		case "Style1":
			currentMakeUp = makeUp.style1;
			break;
		case "Style2":
			currentMakeUp = makeUp.style2;
			break;
		case "Style3":
			currentMakeUp = makeUp.style3;
			break;
		case "Style4":
			currentMakeUp = makeUp.style4;
			break;
		}
		
		SpriteMeshInstance smiMakeUp = transform.Find("Sprites/Head/LipUp").GetComponent<SpriteMeshInstance>();
		smiMakeUp.spriteMesh = currentMakeUp[0];
		
		smiMakeUp = transform.Find("Sprites/Head/LipDown").GetComponent<SpriteMeshInstance>();
		smiMakeUp.spriteMesh = currentMakeUp[1];
		
		smiMakeUp = transform.Find("Sprites/Head/Eyes/LidRight").GetComponent<SpriteMeshInstance>();
		smiMakeUp.spriteMesh = currentMakeUp[2];
		
		smiMakeUp = transform.Find("Sprites/Head/Eyes/LidLeft").GetComponent<SpriteMeshInstance>();
		smiMakeUp.spriteMesh = currentMakeUp[3];

		smiMakeUp = transform.Find("Sprites/Head/Eyes/EyeClosedR").GetComponent<SpriteMeshInstance>();
		smiMakeUp.spriteMesh = currentMakeUp[4];

		smiMakeUp = transform.Find("Sprites/Head/Eyes/EyeClosedL").GetComponent<SpriteMeshInstance>();
		smiMakeUp.spriteMesh = currentMakeUp[5];

		smiMakeUp = transform.Find("Sprites/Head").GetComponent<SpriteMeshInstance>();
		smiMakeUp.spriteMesh = currentMakeUp[6];
	}
	
}
