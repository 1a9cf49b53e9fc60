/*
 * Drives the screens and the transition cover of its Canvas. ShowMenu closes the open Menu, opens
 * the new one and passes its name to a NativeManager on the same object, if there is one.
 * PlayStopSingleAnimaton closes the cover and, 0.5 s later, loads through the ScenaControler,
 * which must be on the same object.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Opens the menus of its Canvas and plays the transition cover; when the cover has closed,
/// GlobalVariables.isNextScene tells ScenaControler what to load.
/// </summary>
public class MenuManager : MonoBehaviour
{
    /// <summary>
    /// Menu reads and writes IsOpen through this same id, so both use one parameter.
    /// </summary>
    public static readonly int anim_isOpen = Animator.StringToHash("IsOpen");
    Menu currentMenu;

    public void ShowMenu(Menu menu)
    {
        if (currentMenu != null)
        {
            currentMenu.IsOpen = false;
        }
        currentMenu = menu;
        currentMenu.IsOpen = true;

        NativeManager nativeManager = GetComponent<NativeManager>();
        if (nativeManager != null)
        {
            nativeManager.ShowMenu(menu.name);
        }
    }

    public void PlayOpenSingleAnimaton(Animator anim)
    {
        anim.SetBool(anim_isOpen, true);
    }

    public void PlayOpenAnimation(Animator anim)
    {
        anim.SetBool(anim_isOpen, true);
    }

    public void PlayStopSingleAnimaton(Animator anim)
    {
        anim.SetBool(anim_isOpen, false);
        StartCoroutine("AfterCoverClosed");
    }

    IEnumerator AfterCoverClosed()
    {
        // Zatvaranje covera traje 0.5 s
        yield return new WaitForSeconds(0.5f);
        ScenaControler scenaControler = GetComponent<ScenaControler>();
        // Any other value, such as 3, loads nothing.
        if (GlobalVariables.isNextScene == 1)
        {
            scenaControler.GoToNextSceneAfterAnima();
        }
        else if (GlobalVariables.isNextScene == 0)
        {
            scenaControler.GoToHomeAfterAnim();
        }
        else if (GlobalVariables.isNextScene == 2)
        {
            scenaControler.GoToEndMenuAfterAnim();
        }
    }
}
