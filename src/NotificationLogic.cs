/*
 * Schedules and cancels Android local notifications for chapter unlocks and keeps per-chapter
 * timing in PlayerPrefs. SendNotification and CloseNotification map a key such as "chapter3" to a
 * fixed id and a localized text, then call the current Unity Android activity through JNI; any
 * exception is logged and swallowed. SetChapterTime stores a chapter's start time only once and
 * sends its notification at that moment. CheckChapterTime adds the chapter's duration in hours to
 * that stored time and returns the seconds left, which GetFormatedTime turns into a short string.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class NotificationLogic : MonoBehaviour
{
    /// <summary>
    /// Notification id per chapter key, filled once by getId; unknown keys get the chapter4 id.
    /// </summary>
    private Dictionary<string, int> dicNotifikacijeID;
    private Dictionary<string, string> dicNotifikacijeText;
    /// <summary>
    /// In hours: GetChapterDurationInSeconds multiplies it by 3600 and CheckChapterTime passes it
    /// to AddHours.
    /// </summary>
    private int defaultDuration = 3;
    private float testMin = 2;

    void Start()
    {

    }

    //  ŠALJE NOTIFIKACIJU
    //  text je ključ == chapter za koji šalje notifikaciju
    //  secDuration - za koliko vremena šalje notifikaciju  - od trenutka kada je pozvana
    public void SendNotification(string text, int secDuration)
    {
        Debug.Log("......................................................SendNotification " + text + " : " + DateTime.Now.AddSeconds(secDuration).ToString());

        try
        {
            // Both lookups run before the JNI call; a key that matches neither table sends the
            // chapter4 id with the "Back to story!" text.
            int id = getId(text);
            text = getText(text);

            Debug.Log("+++++++++++++++++++++++++++++++ Saljem notifikaciju: " + text + " - za period: " + secDuration + " s  ; id = " + id);
            // The activity must expose sendNotification taking a string and two ints, since Call
            // matches by name and argument types; the using blocks release the JNI references.
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject activityContext = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    activityContext.Call("sendNotification",  text, secDuration, id );
                }
            }
        }
        catch
        {
            Debug.Log("!!!!!!!!!!!!!!!!!!!!!!!!!!! ERROR Saljem notifikaciju: " + text + " - za period: " + secDuration + " s");
        }

    }

    //  ZATVARA NOTIFIKACIJU
    //  Ako se text = nebitno, recimo "dummy", koristi se id za chapter4, jer je to default
    public void CloseNotification(string text)
    {
        Debug.Log("......................................................closeNotification " + text);

        try
        {
            // Only the id reaches the activity; the looked-up text is used just in the log lines.
            int id = getId(text);
            text = getText(text);

            Debug.Log("+++++++++++++++++++++++++++++++ Zatvaram notifikaciju: " + text + " ; id = " + id);
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject activityContext = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    activityContext.Call("cancelNotification", id);
                }
            }
        }

        catch
        {
            Debug.Log("!!!!!!!!!!!!!!!!!!!!!!!!!!! ERROR Zatvaram notifikaciju: " + text);
        }


    }

    //  Vraća id notifikacije za dati chapter
    int getId(string text)
    {
        if (dicNotifikacijeID == null)
        {
            dicNotifikacijeID = new Dictionary<string, int>();
            dicNotifikacijeID.Add("chapter2", 1112332);
            dicNotifikacijeID.Add("chapter3", 1112333);
            dicNotifikacijeID.Add("chapter4", 1112334);
            dicNotifikacijeID.Add("chapter5", 1112335);
            dicNotifikacijeID.Add("chapter6", 1112336);
        }
        if (dicNotifikacijeID.ContainsKey(text))
        {
            return dicNotifikacijeID[text];
        }
        return dicNotifikacijeID["chapter4"];
    }

    //  Vraća tekst notifikacije za dati chapter
    string getText(string text)
    {
        // The table is rebuilt on every call so LanguageManager.chapterUnlocked is read at call
        // time; Clear comes first because Add throws on a key that is already present.
        if (dicNotifikacijeText == null)
        {
            dicNotifikacijeText = new Dictionary<string, string>();
        }
        else
        {
            dicNotifikacijeText.Clear();
        }
        dicNotifikacijeText.Add("backGame", "Back to story!");
        dicNotifikacijeText.Add("chapter2", LanguageManager.chapterUnlocked);
        dicNotifikacijeText.Add("chapter3", LanguageManager.chapterUnlocked);
        dicNotifikacijeText.Add("chapter4", LanguageManager.chapterUnlocked);
        dicNotifikacijeText.Add("chapter5", LanguageManager.chapterUnlocked);
        dicNotifikacijeText.Add("chapter6", LanguageManager.chapterUnlocked);

        if (dicNotifikacijeText.ContainsKey(text))
        {
            return dicNotifikacijeText[text];
        }
        return dicNotifikacijeText["backGame"];
    }

    private void OnApplicationPause(bool pauseStatus)
    {
    }

    /// <summary>
    /// /////////////////////////////////////////////////////////////////////////// OTVOREN / ZATVOREN CAPTER
    /// </summary>

    public void SetChapterTime(string chapterName)
    {
        // chapterName is the bare suffix, e.g. "3" gives the key "Notify_Time_Chapter_3" and the
        // notification key "chapter3".
        string key = "Notify_Time_Chapter_" + chapterName;
        if (PlayerPrefs.HasKey(key))
        {
            Debug.Log("Vec je podeseno vreme za chapter_" + chapterName);
            //ne diraj vreme kada je chapter otkljucan
        }

        else
        {
            // The delay comes from the stored duration, e.g. the default 3 hours gives 10800 s.
            SendNotification(("chapter" + chapterName), GetChapterDurationInSeconds(chapterName));
            // Stored in the invariant format, so a change of device locale still parses it.
            PlayerPrefs.SetString(key, System.DateTime.Now.ToString(CultureInfo.InvariantCulture));
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Parses the stored start time; with no stored time it starts the timer now, which also sends
    /// the notification, and returns the current time.
    /// </summary>
    public DateTime GetChapterTime(string chapterName)
    {
        Debug.Log("GetChapterTime");
        string key = "Notify_Time_Chapter_" + chapterName;
        if (PlayerPrefs.HasKey(key))
        {
            string value = PlayerPrefs.GetString(key);

            return DateTime.Parse(value, CultureInfo.InvariantCulture);
        }
        else
        {
            SetChapterTime(chapterName);
            return DateTime.Now;
        }
    }

    /// <summary>
    /// /////////////////////////////////////////////////////////////////////////// TTL
    /// </summary>

    public void SetChapterDuration(string chapterName, int sati)
    {
        string key = "Notify_Duration_Chapter_" + chapterName;
        PlayerPrefs.SetInt(key, sati);
        PlayerPrefs.Save();
    }

    public int GetChapterDuration(string chapterName)
    {
        string key = "Notify_Duration_Chapter_" + chapterName;
        if (PlayerPrefs.HasKey(key))
        {
            return PlayerPrefs.GetInt(key);
        }
        else
        {
            return defaultDuration;
        }
    }

    public int GetChapterDurationInSeconds(string chapterName)
    {
        return GetChapterDuration(chapterName) * 60 * 60;
    }

    /// <summary>
    /// /////////////////////////////////////////////////////////////////////////// TIME CONDITION
    /// </summary>

    public int CheckChapterTime(string chapterName)
    {
        // Remaining seconds until the unlock: a start at 10:00 with 3 hours gives 13:00, so at
        // 12:30 it returns 1800; once that time passes the result is negative, and the int cast
        // drops the fraction.
        DateTime dtNow = DateTime.Now;
        DateTime dt = GetChapterTime(chapterName);
        int sat = GetChapterDuration(chapterName);
        dt = dt.AddHours(sat);
        var seconds = (dt - dtNow).TotalSeconds;
        return (int)seconds;

    }

    //  Na test
    public string GetFormatedTime(int second)
    {
        // Examples: 45 gives "45 s", 125 gives "02:05 min", 3725 gives "1:02 h"; the hour part is
        // not padded, and negative input takes the seconds branch.
        if (second < 60)
        {
            return PadTwoDigits(second) + " s";
        }
        if (second < 3600)
        {
            int min = second / 60;
            return PadTwoDigits(min) + ":" + PadTwoDigits(second % 60) + " min";
        }
        else
        {
            int hour = second / 3600;
            int min = (second % 3600) / 60;
            return hour + ":" + PadTwoDigits(min) + " h";
        }
    }

    /// <summary>
    /// Adds a leading zero below 10, e.g. 5 gives "05" and 12 gives "12".
    /// </summary>
    public string PadTwoDigits(int value)
    {
        if (value < 10)
        {
            return "0" + value; 
        }
        else
        {
            return "" + value;
        }
    }
}
