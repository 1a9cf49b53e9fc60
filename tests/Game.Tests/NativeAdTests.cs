/*
 * Checks where native ads are placed in the chapter list and when they are replaced or removed.
 * Ads appear from the second launch, or on a tap, and not at all once RemoveAds is saved.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class NativeAdTests : GameTest
{
	static string[] Children(Transform parent)
	{
		return Enumerable.Range(0, parent.childCount).Select(i => parent.GetChild(i).name).ToArray();
	}

	[Fact]
	public void AdsLoadFromTheSecondLaunchFillTheChapterListAndRefresh()
	{
		Launch();
		// Nothing is loaded on the first launch.
		Assert.Null(GameObject.Find("NativeAdCover"));
		Relaunch();

		Transform scroll = At("Canvas/Chapters/ChapterScroll/Scroll");
		GameObject cover = GameObject.Find("NativeAdCover");
		Assert.Equal("NativeAdsHolder", cover.transform.parent.name);
		Tap("ScenaControler.SetScrollChapters");
		Assert.Equal(new[] { "ChapterItem", "ChapterItem", "ChapterItem", "NativeAd_3" }, Children(scroll));
		GameObject shown = scroll.GetChild(3).gameObject;

		Runner.Run(NativeManager.refreshTime);
		// Destroyed objects equal null only through the engine's == operator, so Assert.Null would
		// fail here.
		Assert.True(cover == null);
		Assert.True(shown == null);
		Runner.Run(2);
		Assert.Equal("NativeAdsHolder", GameObject.Find("NativeAdCover").transform.parent.name);
		Assert.Equal("NativeAd_3", scroll.GetChild(3).name);

		Find<MenuManager>().ShowMenu(At("Canvas/Chapters").GetComponent<Menu>());
		// Showing the chapter menu moves the cover to another holder.
		Assert.Equal("NativeAdsMasterHolder", GameObject.Find("NativeAdCover").transform.parent.name);
		Find<NativeManager>().ScrollClearItem();
		Assert.Equal(3, scroll.childCount);
	}

	[Fact]
	public void FirstLaunchLoadsOnTapAndRemoveAdsPlacesNothing()
	{
		Launch();
		Tap("NativeManager.LoadNativeAds");
		Assert.NotNull(GameObject.Find("NativeAdCover"));
		Assert.Single(Find<NativeManager>().listScrollIems);

		PlayerPrefs.SetInt("RemoveAds", 1);
		Relaunch();
		Tap("ScenaControler.SetScrollChapters");
		Assert.Null(GameObject.Find("NativeAdCover"));
		Assert.Empty(Find<NativeManager>().listScrollIems);
		Assert.Equal(3, At("Canvas/Chapters/ChapterScroll/Scroll").childCount);
	}

	[Fact]
	public void AdsGoAfterEverySecondRowAndAReplacementTakesTheSameIndex()
	{
		Launch();
		NativeManager nativeManager = Find<NativeManager>();
		Transform scroll = At("Canvas/Chapters/ChapterScroll/Scroll");
		for (int i = 0; i < 3; i++)
		{
			GameObject ad = GameObject.Instantiate(nativeManager.nativeIconPrefab.gameObject);
			ad.transform.SetParent(nativeManager.scrollParent);
			nativeManager.listScrollIems.Add(ad);
		}
		// Instantiate runs Awake and OnEnable at once, but Start waits for a frame.
		Runner.Run(0.1f);
		for (int i = 0; i < 5; i++)
		{
			new GameObject("Row" + i).transform.SetParent(scroll);
		}

		nativeManager.AddToScrollUI(scroll.gameObject, 2);
		// With every second row, ads land at indexes 3 and 6 and carry their index in their name.
		Assert.Equal(new[] { "Row0", "Row1", "Row2", "NativeAd_3", "Row3", "Row4", "NativeAd_6" }, Children(scroll));

		GameObject removed = scroll.GetChild(3).gameObject;
		nativeManager.RemoveItemScroll(removed);
		// The row at index 3 is now named with a leading c, and the removed ad is destroyed only
		// once frames run.
		Assert.Equal(new[] { "Row0", "Row1", "Row2", "cNativeAd_3", "Row3", "Row4", "NativeAd_6" }, Children(scroll));
		Runner.Run(0.2f);
		Assert.True(removed == null);
	}
}
