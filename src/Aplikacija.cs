using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The "Aplikacija" object of scene Start, kept across scenes: counts the launches, reads the
/// story book once, restores the saved place in it and opens the main menu.
/// </summary>
public class Aplikacija : MonoBehaviour
{
    public static Aplikacija Instance;

    void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);

        PlayerPrefs.SetInt("noOfAppStarted", PlayerPrefs.GetInt("noOfAppStarted") + 1);
        PlayerPrefs.Save();
        Debug.Log("Pokretanje broj " + PlayerPrefs.GetInt("noOfAppStarted"));

        StoryBook book = GlobalVariables.storyBook;
        if (book.listChapter.Count == 0)
        {
            Parser.ReadXMLBook();
        }
        // Mesto koje je SaveProgress sacuvao, ili prva scena prvog chaptera
        book.currentChapter = book.listChapter[PlayerPrefs.GetInt("CurrentChapter")];
        book.currentScene = book.currentChapter.listStoryScene[PlayerPrefs.GetInt("CurrentScene")];
    }

    void Start()
    {
        SceneManager.LoadScene("MainMenu");
    }

    /// <summary>
    /// Saves the current chapter and scene, and each chapter's status by its list index, as
    /// GlobalVariables.GetChapterStatus reads it.
    /// </summary>
    public void SaveProgress()
    {
        StoryBook book = GlobalVariables.storyBook;
        PlayerPrefs.SetInt("CurrentChapter", book.listChapter.IndexOf(book.currentChapter));
        PlayerPrefs.SetInt("CurrentScene", book.GetCurrentNumOfScene());
        for (int i = 0; i < book.listChapter.Count; i++)
        {
            PlayerPrefs.SetInt("ChapterStatus_" + i, (int)book.listChapter[i].state);
        }
        PlayerPrefs.Save();
        Debug.Log("Sacuvan napredak: " + book.GetCurrentScene().nameScene);
    }
}
