// Stand-in for the ad network and its analytics: no ad is shown or fetched. Interstitial, reward
// and analytics calls are logged and kept in order; a native ad loads on its first frame.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RewardAndInterstitialAds
{
	public static readonly RewardAndInterstitialAds Instance = new RewardAndInterstitialAds();
	public readonly List<string> calls = new List<string>();

	public void LoadAds(string type)
	{
		Add("LoadAds " + type);
	}

	public void ShowAds(string type)
	{
		Add("ShowAds " + type);
	}

	public void FlurryEvent(string text)
	{
		Add("FlurryEvent " + text);
	}

	void Add(string call)
	{
		calls.Add(call);
		Debug.Log("Ads: " + call);
	}
}

/// <summary>
/// One native ad. It loads on Start and reports to the Canvas's NativeManager; after
/// NativeManager.refreshTime s shown (a cover from loading, a scroll item from ParentChange) it
/// turns dirty and asks to be replaced.
/// </summary>
public class NativeAdTest : MonoBehaviour
{
	public bool isCover;
	public bool isLoaded;
	public bool isDirty;

	void Start()
	{
		isLoaded = true;
		Debug.Log("Native ad loaded: " + name);
		GameObject.Find("Canvas").GetComponent<NativeManager>().LoadedNative(this);
		if (isCover)
		{
			StartCoroutine("Refresh");
		}
	}

	public void ParentChange()
	{
		StopCoroutine("Refresh");
		StartCoroutine("Refresh");
	}

	IEnumerator Refresh()
	{
		yield return new WaitForSeconds(NativeManager.refreshTime);
		isDirty = true;
		NativeManager nativeManager = GameObject.Find("Canvas").GetComponent<NativeManager>();
		if (isCover)
		{
			nativeManager.ClearLoadCover(this);
		}
		else
		{
			nativeManager.RemoveItemScroll(gameObject);
		}
	}
}
