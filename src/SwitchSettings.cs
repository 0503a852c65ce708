using UnityEngine;

public class SwitchSettings : MonoBehaviour
{

    /// <summary>
    /// Clean up the code.Avoid repeating several variables through different script.
    /// </summary>
    public GameObject mainmenu;
    public GameObject settingswindow;

    public void Show()
    {
        mainmenu.SetActive(false);
        settingswindow.SetActive(true);
    }

    public void Hide()
    {
        settingswindow.SetActive(false);
        mainmenu.SetActive(true);
    }
}
