/*
 * Drives scene entry and exit for a story app. Awake sends a cold start that did not begin in
 * MainMenu into the "Start" scene; otherwise it tags story scenes for the escape handler or, in
 * MainMenu, opens the language or main menu. Start plays the fade-in and, by scene name, marks
 * chapters completed, updates the end-menu chapter button, and shows or preloads ads. Navigation
 * methods set GlobalVariables.isNextScene and play the closing animation, and the separate
 * AfterAnim methods load the target scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;

/// <summary>
/// Svst skripta je da dugmicimla komanduje MenuManager-om.
/// </summary>
public class ScenaControler : MonoBehaviour
{
    MenuManager _menuManager;
    GameObject blackCover;
    public Button btnRemoveAds;
    public Button btnRestore;
    ScrollManager scrollManager;

    void Awake()
    {
        Resources.UnloadUnusedAssets();
        // Only the first scene load of a run is redirected; every path, including the redirect,
        // sets the flag so later loads go straight to setup.
        if (GlobalVariables.isFirstSceneLoaded == false)
        {
            if(SceneManager.GetActiveScene().name != "MainMenu")
            {
                SceneManager.LoadScene("Start");
                GlobalVariables.isFirstSceneLoaded = true;
                return;
            }

        }
        _menuManager = gameObject.GetComponent<MenuManager>();
        blackCover = transform.Find("Panel/TransitionCover").gameObject;

        // Outside MainMenu the escape handler is told it is in a story scene.
        if (SceneManager.GetActiveScene().name != "MainMenu")
        {
            GameObject.Find("Aplikacija").GetComponent<EscapeButton>().StateToEscape = "story";
        }

        else
        {
            _menuManager.PlayOpenSingleAnimaton(blackCover.GetComponent<Animator>());

            // The language picker replaces the main menu when GlobalVariables asks for it.
            if (GlobalVariables.ShowStartLanguage())
            {
                Debug.Log("Prikazujem startni screen za jezike!!!");
                _menuManager.ShowMenu(transform.Find("StartLanguage").GetComponent<Menu>());
            }
            else
            {
                _menuManager.ShowMenu(transform.Find("MainMenu").GetComponent<Menu>());
            }
        }
        GlobalVariables.isFirstSceneLoaded = true;
    }

    void Start()
    {
        // Awake sent a cold start to "Start" and set nothing up.
        if (_menuManager == null)
        {
            return;
        }
        string sceneName = SceneManager.GetActiveScene().name;

        if (sceneName != "MainMenu")
        {
            // Zatamnjenje na ulasku u scenu
            _menuManager.PlayOpenSingleAnimaton(blackCover.GetComponent<Animator>());
            
            //  Menjamo chapter kada se zavrsi chapter scenama (END_MENU)
            if (sceneName == "EndMenu_1")
            {
                PlayerPrefs.SetInt("Chapter1Completed", 1);

                //  Za scrollove
                Transform btnEmpty = transform.Find("MainMenu/ButtonEmpty");

                // Otkljucavanje chaptera koji je Free To Open ako se nalazi u sledecem chapteru u kom je zavrsen
                GlobalVariables.storyBook.SetChapterFreeToUnlock(1);

                btnEmpty.GetComponent<ScrolItemChapter>().SetData(GlobalVariables.storyBook.listChapter[1]);

            }
            else if (sceneName.Contains("EndMenu_"))
            {
                // Substring(8) drops "EndMenu_", e.g. "EndMenu_3" gives 3, which marks
                // "Chapter3Completed" and shows listChapter[3] on the end-menu button.
                int numChapter = int.Parse( SceneManager.GetActiveScene().name.Substring(8));
                PlayerPrefs.SetInt("Chapter" + numChapter + "Completed", 1);

                //  Za scrollove
                Transform btnEmpty = transform.Find("MainMenu/ButtonEmpty");

                // Otkljucavanje chaptera koji je Free To Open ako se nalazi u sledecem chapteru u kom je zavrsen
                GlobalVariables.storyBook.SetChapterFreeToUnlock(numChapter);

                btnEmpty.GetComponent<ScrolItemChapter>().SetData(GlobalVariables.storyBook.listChapter[numChapter]);
            }
            else if(sceneName != "scene_0" && sceneName != "scene_6" && sceneName != "scene_8" &&
                sceneName != "scene_13" && sceneName != "scene_14" && sceneName != "scene_17")
            {
                RewardAndInterstitialAds.Instance.ShowAds("SCENE");
            }
                        
            if (sceneName == "scene_10" || sceneName == "scene_18")
            {
                RewardAndInterstitialAds.Instance.LoadAds("CHAPTER");
            }

            // Every scene whose name contains "scene_" preloads the exit ad.
            if (sceneName.Contains("scene_"))
            {
                RewardAndInterstitialAds.Instance.LoadAds("EXIT");
            }
           

        }
        else
        {
            RewardAndInterstitialAds.Instance.LoadAds("SCENE");
            RewardAndInterstitialAds.Instance.LoadAds("REWARD");
            SetRemoveAds();


        }

    }

    /// <summary>
    /// Hides both purchase buttons whenever the active scene is MainMenu, with no other condition.
    /// </summary>
    public void SetRemoveAds()
    {
        if (SceneManager.GetActiveScene().name == "MainMenu")
        {
            btnRemoveAds.gameObject.SetActive(false);
            btnRestore.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// isNextScene records the pending target (0 home, 1 next scene, 2 end menu); in MainMenu the
    /// load is requested before the closing animation starts.
    /// </summary>
    public void GoToNextScene()
    {
        if (SceneManager.GetActiveScene().name != "MainMenu")
        {
            GlobalVariables.isNextScene = 1;
            _menuManager.PlayStopSingleAnimaton(blackCover.GetComponent<Animator>());
        }
        else
        {
            GoToNextSceneAfterAnima();
            _menuManager.PlayStopSingleAnimaton(blackCover.GetComponent<Animator>());
        }

    }

    public void GoToNextSceneAfterAnima()
    {
        SceneManager.LoadScene(GlobalVariables.storyBook.GetCurrentScene().nameScene);
    }

    public void GoToHome()
    {
        GlobalVariables.isNextScene = 0;
        _menuManager.PlayStopSingleAnimaton(blackCover.GetComponent<Animator>());
        // Progress is saved while the closing animation plays, before GoToHomeAfterAnim loads the
        // menu.
        Aplikacija.Instance.SaveProgress();
    }

    public void GoToHomeAfterAnim()
    {
        SceneManager.LoadScene("MainMenu");
    }

    public void GoToEndMenu()
    {
        GlobalVariables.isNextScene = 2;
        _menuManager.PlayStopSingleAnimaton(blackCover.GetComponent<Animator>());
    }

    public void GoToEndMenuAfterAnim()
    {
        // The current chapter number picks the end menu, e.g. 2 loads "EndMenu_2", which Start
        // then handles in its EndMenu_ branch.
        SceneManager.LoadScene("EndMenu_" + GlobalVariables.storyBook.GetCurrentNumOfChapter());
    }

    /// <summary>
    /// LIST SCROOL VIEW
    /// </summary>

    public void ShowInsertName()
    {
        Debug.Log("Prikazujem screen za ubacivanje!!!");
        Animator animaInsert = transform.Find("InsertName").GetComponent<Animator>();
        GetComponent<MenuManager>().PlayOpenAnimation(animaInsert);
    }

    /// <summary>
    /// The scroll is looked up once and cached; the null check covers a missing ScrollManager, but
    /// the path itself must exist.
    /// </summary>
    public void SetScrollChapters()
    {
        if (scrollManager == null)
        {
            scrollManager = transform.Find("Chapters/ChapterScroll/Scroll").GetComponent<ScrollManager>();
            if (scrollManager == null)
            {
                Debug.LogError("Ne mogu da pronadjem objekat Chapters/ChapterScroll/Scroll");
                return;
            }
        }

        scrollManager.OpenScroll("Chapter");
    }


    // 20201214         UBAČE SE I AKO JE AKTIVNA ENDMENU SCENA
    public void RefreshChapterInterface()
    {
        if (SceneManager.GetActiveScene().name == "MainMenu")
        {
            SetScrollChapters();
        }
        else if (SceneManager.GetActiveScene().name.Contains("EndMenu_"))
        {
            Transform btnEmpty = transform.Find("MainMenu/ButtonEmpty");
            btnEmpty.GetComponent<ScrolItemChapter>().OnStatusChange();
        }

    }
}
