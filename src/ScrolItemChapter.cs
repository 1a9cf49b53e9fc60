using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A chapter's row in the chapter list, and the end menu's button for the next chapter.
/// </summary>
public class ScrolItemChapter : MonoBehaviour
{
    StoryChapter chapter;

    public void SetData(StoryChapter chapter)
    {
        this.chapter = chapter;
        OnStatusChange();
    }

    /// <summary>
    /// A chapter free to unlock shows the time left of its wait (the first look starts the wait
    /// and the reminder) and is unlocked once none is left.
    /// </summary>
    public void OnStatusChange()
    {
        string status = chapter.state.ToString();
        if (chapter.state == GlobalEnum.ChapterStatus.FreeToUnlock)
        {
            NotificationLogic notificationLogic = Aplikacija.Instance.GetComponent<NotificationLogic>();
            int seconds = notificationLogic.CheckChapterTime(chapter.name);
            if (seconds > 0)
            {
                status = notificationLogic.GetFormatedTime(seconds);
            }
            else
            {
                chapter.state = GlobalEnum.ChapterStatus.Unlocked;
                status = chapter.state.ToString();
            }
        }
        else if (chapter.state == GlobalEnum.ChapterStatus.Promotion)
        {
            status = chapter.linkgp;
        }
        GetComponent<Text>().text = "Chapter " + chapter.name + " " + status;
    }
}
