/*
 * Manages native ad objects on the canvas: two cover ads made from prefabs and a small pool of
 * icon ads that get moved into scroll lists. Awake looks up the holder transforms by path. Start
 * or LoadNativeAds creates the first cover and, 0.6 s later through Invoke, starts the coroutine
 * that fills the pool. Pooled items wait under the scroll holder until AddToScrollUI or
 * RemoveItemScroll moves them between list rows. A removed item is destroyed 0.1 s later and the
 * pool refills after 1.1 s. The "RemoveAds" PlayerPrefs key stops ads from being inserted or
 * shown, and object names such as "NativeAdCover" and "NativeAdsScrollHolder" serve as state
 * markers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NativeManager : MonoBehaviour
{
    /// <summary>
    /// Seconds LoadPoolBackground waits after creating each pooled item before it checks for the
    /// next one.
    /// </summary>
    public static float loadTime = 15f;
    public static float refreshTime = 45f;
    Transform outScreenParent;
    public Transform scrollParent;
    public Transform currentParent;
    public Transform currentParent2;
    Transform mainMenuHolder;
    public NativeAdTest nativeCoverScena1;
    public NativeAdTest nativeCoverScena2;
    public NativeAdTest nativeCoverPrefab;
    public NativeAdTest nativeCoverPrefab2;
    public NativeAdTest nativeIconPrefab;
    public List<GameObject> listScrollIems;
    GameObject itemToDestroy;

    /// <summary>
    /// Starts true and gates AddToScrollUI; it is only read in this class.
    /// </summary>
    bool isNativeAdLoaded = true;

    /// <summary>
    /// Number of icon ads LoadPoolBackground keeps in listScrollIems; with 1, a single free ad
    /// exists at a time, so AddToScrollUI can fill at most one slot per pass.
    /// </summary>
    int poolSize = 1;

    private void Awake()
    {
        // GameObject.Find only returns active objects, so Canvas and these holders must be active
        // when Awake runs or .transform throws; the MainMenu lookup goes through Transform.Find,
        // which also finds inactive children.
        outScreenParent = GameObject.Find("Canvas/NativeAdsMasterHolder").transform;
        scrollParent = GameObject.Find("Canvas/NativeAdsMasterHolder/NativeAdsScrollHolder").transform;
        mainMenuHolder = GameObject.Find("Canvas").transform.Find("MainMenu").Find("NativeAdsHolder");
    }

    void Start()
    {
        // Once loaded, cover 1 goes under the main-menu holder and cover 2 under the off-screen
        // holder, as LoadedNative does with these two fields.
        currentParent = mainMenuHolder;
        currentParent2 = outScreenParent;
        // Ads load here only from the second app start on, and only without RemoveAds; a first
        // start (counter equal to 1) loads them through LoadNativeAds instead.
        if (!PlayerPrefs.HasKey("RemoveAds") && PlayerPrefs.GetInt("noOfAppStarted") > 1)
        {
            LoadCover1();
            // Invoke calls by method name, so renaming LoadPool silently stops the pool from
            // loading; the 0.6 s delay puts the pool after the cover.
            Invoke("LoadPool", 0.6f);
        }
    }

    public void LoadNativeAds()
    {
        if (PlayerPrefs.GetInt("noOfAppStarted") == 1)
        {
            LoadCover1();
            Invoke("LoadPool", 0.6f);
        }
    }

    private void LoadCover1()
    {

        // The name set next is what ClearLoadCover and LoadedNative compare to tell cover 1 from
        // cover 2.
        GameObject newNative = GameObject.Instantiate(nativeCoverPrefab.gameObject, nativeCoverPrefab.transform.position, nativeCoverPrefab.transform.rotation);
        newNative.name = "NativeAdCover";
        nativeCoverScena1 = newNative.GetComponent<NativeAdTest>();
        LoadCover(nativeCoverScena1, newNative);
    }

    private void LoadCover2()
    {
        GameObject newNative = GameObject.Instantiate(nativeCoverPrefab2.gameObject, nativeCoverPrefab2.transform.position, nativeCoverPrefab2.transform.rotation);
        newNative.name = "NativeAdCover2";
        nativeCoverScena2 = newNative.GetComponent<NativeAdTest>();
        LoadCover(nativeCoverScena2, newNative);

    }

    /// <summary>
    /// Puts a fresh cover at the origin of the off-screen holder; both covers take their scale from
    /// the first child of nativeCoverPrefab.
    /// </summary>
    private void LoadCover(NativeAdTest nativeCoverScena, GameObject newNative)
    {
        nativeCoverScena.transform.SetParent(outScreenParent);
        nativeCoverScena.transform.localPosition = new Vector3(0, 0, 0);
        nativeCoverScena.transform.localScale = nativeCoverPrefab.transform.GetChild(0).localScale;
        nativeCoverScena.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
    }

    /// <summary>
    /// Schedules a new cover of the same kind 1.1 s ahead, then destroys the given one at once; any
    /// name other than "NativeAdCover" counts as cover 2, so a replacement is always scheduled for
    /// a non-null argument.
    /// </summary>
    public void ClearLoadCover(NativeAdTest nativeCoverScena)
    {
        if (nativeCoverScena != null)
        {
            if (nativeCoverScena.name == "NativeAdCover")
            {
                Invoke("LoadCover1", 1.1f);
            }
            else
            {
                Invoke("LoadCover2", 1.1f);
            }
            nativeCoverScena.transform.parent = null;
            DestroyImmediate(nativeCoverScena.gameObject);
        }
    }

    /// <summary>
    /// Destroys both covers without scheduling replacements, unlike ClearLoadCover.
    /// </summary>
    public void DestroyLoadCover()
    {
        if (nativeCoverScena1 != null)
        {
            nativeCoverScena1.transform.parent = null;
            DestroyImmediate(nativeCoverScena1.gameObject);
        }
        if (nativeCoverScena2 != null)
        {
            nativeCoverScena2.transform.parent = null;
            DestroyImmediate(nativeCoverScena2.gameObject);
        }
    }

    /// <summary>
    /// Walks the scroll's children and, at every index that is a nonzero multiple of numCount,
    /// moves the first free pooled ad (loaded, not dirty, still under the scroll holder) into the
    /// scroll; numCount must be positive, as zero makes the modulo throw.
    /// </summary>
    public void AddToScrollUI(GameObject scroll, int numCount)
    {
        if (PlayerPrefs.HasKey("RemoveAds"))
        {
            return;
        }
        
        if (scroll != null && scroll.transform.childCount > 0 && isNativeAdLoaded)
        {
            int j = 0;
            // The count is taken once, so inserted ads do not extend the loop.
            int count = scroll.transform.childCount; 
            for (int i = 0; i < count; i++)
            {
                // j runs one ahead of i and gains one more per inserted ad, so later inserts land
                // after earlier ones: with 5 children and numCount 2, i=2 gives j=3, so the ad
                // goes to sibling 3 as "NativeAd_3" and j becomes 4; i=4 then gives j=6, which is
                // used only if another free ad exists.
                j++;
                if (i % numCount == 0 && i != 0)
                { 
                    foreach (GameObject item in listScrollIems)
                    {
                        NativeAdTest nativeAd = item.GetComponent<NativeAdTest>();
                        if (nativeAd.isLoaded && !nativeAd.isDirty && item.transform.parent.name == "NativeAdsScrollHolder")
                        {
                            item.transform.SetParent(scroll.transform);
                            // Copies the first row's scale so the ad matches the list items.
                            item.transform.localScale = scroll.transform.GetChild(0).localScale;
                            item.transform.name = "NativeAd_" + j;
                            item.transform.SetSiblingIndex(j);
                            j++;
                            nativeAd.ParentChange();
                            break;
                        }
                    }
                }
            }
        }
    }

    //   POOL    

    public void LoadPool()
    {
        // Stopping by name before starting again keeps repeated Invoke calls from running two fill
        // loops at once.
        if (listScrollIems == null)
        {
            listScrollIems = new List<GameObject>();
        }
        StopCoroutine("LoadPoolBackground");
        StartCoroutine("LoadPoolBackground");
    }

    IEnumerator LoadPoolBackground()
    {
        {
            // Starts from the current count so only missing items are created; the check inside
            // the loop covers items added or removed during the wait, e.g. with 0 items and
            // poolSize 1, one ad is made, then after loadTime the loop ends.
            int i = listScrollIems.Count;
            while (i < poolSize)
            {
                if (listScrollIems.Count >= poolSize)
                {
                    yield break;
                }

                GameObject tempNativeAd = GameObject.Instantiate(nativeIconPrefab.gameObject, nativeCoverPrefab.transform.position, nativeCoverPrefab.transform.rotation);
                // Being parented under the scroll holder is what marks an item as free for
                // AddToScrollUI, RemoveItemScroll and LoadedNative.
                tempNativeAd.transform.SetParent(scrollParent);
                tempNativeAd.transform.localScale = scrollParent.localScale;
                tempNativeAd.transform.localPosition = new Vector3(0, 0, 0);
                tempNativeAd.transform.name = "NativeAd";

                listScrollIems.Add(tempNativeAd);

                yield return new WaitForSeconds(loadTime);
                i++;
            }
        }
        yield return null;
    }

    /// <summary>
    /// Returns every pooled item to the scroll holder, making all of them free again; each keeps
    /// its z position.
    /// </summary>
    public void ScrollClearItem()
    {
        foreach (GameObject item in listScrollIems)
        {
            item.transform.SetParent(scrollParent);
            item.transform.localPosition = new Vector3(0, 0, item.transform.localPosition.z);
        }
    }
    
    public void RemoveItemScroll(GameObject nativeItem)
    {
		Debug.Log("RemoveItemScroll");
        if (nativeItem != null)
        {
            // The part after '_' is the slot index AddToScrollUI wrote, e.g. "NativeAd_3" or
            // "cNativeAd_3" gives 3; a name without '_' returns after the removal with no
            // replacement, and a non-numeric part makes int.Parse throw.
            string[] nameParts = nativeItem.name.Split('_');
            // Taken before SetParent(null), because the replacement is placed into this same
            // parent.
            Transform oldParent = nativeItem.transform.parent;
            listScrollIems.Remove(nativeItem);
            nativeItem.transform.SetParent(null);
            nativeItem.transform.localPosition = new Vector3(0, 0, nativeItem.transform.localPosition.z);
            // A removed item still waiting for its delayed destroy goes now.
            DestroyItemScroll();
            // itemToDestroy holds only one object, so the 0.1 s Invoke destroys whichever item was
            // stored last.
            itemToDestroy = nativeItem;
            Invoke("DestroyItemScroll", 0.1f);

            Invoke("LoadPool", 1.1f);


            int index = -1;
            if (nameParts.Length > 1)
            {
                index = int.Parse(nameParts[1]);
            }
            else
            {
                return;
            }

            // The first free pooled item takes the removed ad's sibling index in the old parent.
            foreach (GameObject item in listScrollIems)
            {
                NativeAdTest nativeAd = item.GetComponent<NativeAdTest>();
                if (nativeAd.isLoaded && !nativeAd.isDirty && item.transform.parent.name == "NativeAdsScrollHolder")
                {
                    item.transform.SetParent(oldParent);
                    item.transform.localScale = oldParent.GetChild(0).localScale;
                    item.transform.name = "cNativeAd_" + index;
                    item.transform.SetSiblingIndex(index);
                    nativeAd.ParentChange();
                    break;
                }
            }

        }
    }

    /// <summary>
    /// Same removal, delayed destroy and pool refill as RemoveItemScroll, but no pooled item
    /// replaces the removed one.
    /// </summary>
    public void RemoveItemScrollFromPool(GameObject nativeItem)
    {
        Debug.Log("RemoveItemScroll");
        if (nativeItem != null)
        {
            listScrollIems.Remove(nativeItem);
            nativeItem.transform.SetParent(null);
            nativeItem.transform.localPosition = new Vector3(0, 0, nativeItem.transform.localPosition.z);
            DestroyItemScroll();
            itemToDestroy = nativeItem;
            Invoke("DestroyItemScroll", 0.1f);

            Invoke("LoadPool", 1.1f);
        }
    }

    void DestroyItemScroll()
    {
        if (itemToDestroy != null)
        {
            DestroyImmediate(itemToDestroy);
        }
    }

    /// <summary>
    /// Called with an ad that has finished loading: covers are moved to their current parent with
    /// position, rotation and scale reset, and any other ad triggers an insert into the chapter
    /// scroll.
    /// </summary>
    public void LoadedNative(NativeAdTest nativeAd)
    {
        if (nativeAd != null && nativeAd.isLoaded)
        {
            if (nativeAd.name == "NativeAdCover" || nativeAd.name == "NativeAdCover2")
            {
                if (nativeAd.name == "NativeAdCover")
                {
                    nativeAd.transform.SetParent(currentParent);
                }
                else
                {
                    nativeAd.transform.SetParent(currentParent2);
                }
                nativeAd.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
                nativeAd.GetComponent<RectTransform>().localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                nativeAd.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            }
            else
            {
                // isLast becomes true when any pooled item already sits outside the scroll holder;
                // in that case no new insert pass runs.
                bool isLast = false;
                foreach (GameObject item in listScrollIems)
                {
                    if (item.transform.parent.name != "NativeAdsScrollHolder")
                    {
                        isLast = true;
                        break;
                    }
                }
                if (!isLast)
                {
                    // The path is relative to this object, and 2 places an ad after every second
                    // chapter row.
                    AddToScrollUI(transform.Find("Chapters/ChapterScroll/Scroll").gameObject, 2);
                }
            }
        }
    }

    /// <summary>
    /// Pulls both covers back under the off-screen holder at its origin, unless ads are removed.
    /// </summary>
    public void ShowMenu(string mode)
    {
        if (PlayerPrefs.HasKey("RemoveAds"))
        {
            return;
        }
        if (nativeCoverScena1 != null)
        {
            nativeCoverScena1.transform.SetParent(outScreenParent);
            nativeCoverScena1.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        }

        if (nativeCoverScena2 != null)
        {
            nativeCoverScena2.transform.SetParent(outScreenParent);
            nativeCoverScena2.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        }

    }

}
