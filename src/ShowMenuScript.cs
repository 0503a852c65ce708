/*
 * Closes the news popup and shows the main menu, probably as the handler for a button on the
 * popup.
 */
using UnityEngine;

public class ShowMenuScript : MonoBehaviour
{
    [SerializeField]
    private GameObject              MainMenu;

    [SerializeField]
    GameObject                      NewsPopup;

    public void     ShowMenu ()
    {
        NewsPopup.SetActive (false);
        MainMenu.SetActive (true);
    }
}
