using UnityEngine;

/// <summary>
/// A screen of a Canvas, open while its Animator's IsOpen is set.
/// </summary>
public class Menu : MonoBehaviour
{
    public bool IsOpen
    {
        get { return GetComponent<Animator>().GetBool(MenuManager.anim_isOpen); }
        set { GetComponent<Animator>().SetBool(MenuManager.anim_isOpen, value); }
    }
}
