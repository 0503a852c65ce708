/*
 * Gets the GameData instance on Awake and connects it on Start; the other methods switch to the
 * single-player or shop menus.
 */
using UnityEngine;
using GA;

public class HC_MainMenu  : MonoBehaviour 
{
    private GameData _Data;
    
	// Use this for initialization
	void Awake () 
    {
        _Data = GameData.GetInstance();
	}
	
	// Use this for initialization
	void Start() 
    {
        _Data.Connect();
	}

    private void SinglePlayer() {
        MenuManager.GetInstance().ShowMenu(MenuManager.Menus.SinglePlayer);
    }

    private void Shop()
    {
        // Only the shop switch records an analytics event first.
        API.Design.NewEvent("Menu:Shop");
        MenuManager.GetInstance().ShowMenu(MenuManager.Menus.Shop);
    }
}
