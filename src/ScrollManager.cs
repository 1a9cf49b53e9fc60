using UnityEngine;

/// <summary>
/// The chapter list: a row per chapter of the book, with native ads placed among the rows.
/// </summary>
public class ScrollManager : MonoBehaviour
{
    public GameObject itemChapter;

    public void OpenScroll(string type)
    {
        Debug.Log("OpenScroll " + type);
        NativeManager nativeManager = GameObject.Find("Canvas").GetComponent<NativeManager>();
        // Reklame se vracaju u pool pre brisanja starih redova
        nativeManager.ScrollClearItem();
        while (transform.childCount > 0)
        {
            DestroyImmediate(transform.GetChild(0).gameObject);
        }

        foreach (StoryChapter chapter in GlobalVariables.storyBook.listChapter)
        {
            GameObject item = Instantiate(itemChapter);
            item.transform.SetParent(transform);
            item.GetComponent<ScrolItemChapter>().SetData(chapter);
        }
        nativeManager.AddToScrollUI(gameObject, 2);
    }
}
