using UnityEngine;

/// <summary>
/// Keeps which screen the back button leaves; ScenaControler sets "story" outside the main menu.
/// </summary>
public class EscapeButton : MonoBehaviour
{
    public string StateToEscape;
}
