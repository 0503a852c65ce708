/*
 * Runs the layered menu. _ecrans maps a branch (1 shop, 2 multiplayer, 3 solo, 4 settings) to its
 * floors, and etage_index is the floor on show. masqueSplash must run first, because StartMenu
 * builds that table. The Screen entry points pick a branch and call Etage_superieur, while
 * Etage_inferieur goes back a floor. Each move has the outgoing floor's controller leave, changes
 * etage_index, shows and animates the new floor in AfficheEtage, and hides the old floor, all
 * within one call. The team-contract overlay fades on its own and, once dismissed, steps back a
 * floor.
 */
using UnityEngine;
using System.Collections;

public class MainController : MonoBehaviour {

	public GameObject introScreen;

	public GameObject cameraNode;

	public GameObject[] etages;

	public GameObject[] etages_0;

	public GameObject[] etages_1;

	public GameObject[] etages_2;

	public GameObject[] etages_3;

	public GameObject[] etages_4;

    public GameObject miniProfile;

    public GameObject snapMenu;

    public GameObject supportUs;

	GameObject[][] _ecrans;

  	public UIAnchor backgroundMenu;

    public GameObject ScreenContracted;

	/// <summary>
	/// Picks the row of _ecrans used for showing and animating floors; it is still 0 when StartMenu
	/// shows floor 0.
	/// </summary>
	public int CurrentMenuBranch=0;


    /// <summary>
    /// Branch recorded before each floor change; it is used to hide the floor being left and, on
    /// the way back to floor 0, to tell whether the multiplayer UI must be deactivated.
    /// </summary>
    public int LastMenuBranch = 0;

	/// <summary>
	/// Floor being left during a move; masqueEtage hides it once the new floor is shown.
	/// </summary>
	int etage_lastindex=-1;

	/// <summary>
	/// 1 while moving up a floor, -1 while moving down; AfficheEtage uses it to choose the entry
	/// animation.
	/// </summary>
	int sens=-1;

	public int etage_index;

	GameObject GOEmpty_iTweenTimeEvent;

	/// <summary>
	/// Set and cleared within a single Etage_superieur or Etage_inferieur call, because transition
	/// and completion run straight through.
	/// </summary>
	public bool NavigationBusy;

    public HelpControlManager hcm;
	/// <summary>
	/// Awake this instance.
	/// </summary>

    void Awake()
    {
        Debug.Log("1.25");
    }
	/// <summary>
	/// fin du chargement du splash image et debut de l'animation
	/// </summary>
	public void masqueSplash(){
		StartMenu();
	}
	/// <summary>
	/// Starts the menu.
	/// </summary>
	private void StartMenu () {

        GOEmpty_iTweenTimeEvent = new GameObject();

	    // Rows are branches and columns are floors. Branches 3 and 4 hold two floors, so
	    // etage_index must stay at 0 or 1 there. Branch 0 repeats etages_0[0] in all three slots.
	    _ecrans = new GameObject[5][];
	    var group0  =  new GameObject[3];
	    group0[0] = etages_0[0];
	    group0[1] = etages_0[0];
	    group0[2] = etages_0[0];

	    _ecrans[0] = group0;

	    var group1  =  new GameObject[3];
	    group1[0] = etages_1[0];
	    group1[1] = etages_1[1];
	    group1[2] = etages_1[2];
	    _ecrans[1] = group1;

	    var group2  =  new GameObject[3];
	    group2[0] = etages_2[0];
	    group2[1] = etages_2[1];
	    group2[2] = etages_2[2];

	    _ecrans[2] = group2;

	    var group3  =  new GameObject[2];
	    group3[0] = etages_3[0];
	    group3[1] = etages_3[1];

	    _ecrans[3] = group3;

	    var group4  =  new GameObject[2];
	    group4[0] = etages_4[0];
	    group4[1] = etages_4[1];

	    _ecrans[4] = group4;

	    Vector2 from;
	    from = new Vector2(0.000f,0.150f);

		Vector2 to;
		to = new Vector2(0.000f,0.000f);

		GameObject titleCam;
		// GameObject.Find returns null when no active object is named Topbar, and AddComponent
		// would then throw. Every call adds a new tween component that slides the bar's anchor
		// from relative Y 0.15 to 0 over 3 seconds.
		titleCam = GameObject.Find("Topbar");

		TweenAnchorPositionInstantiable argsPLAYTweenS1;
		argsPLAYTweenS1 = titleCam.AddComponent<TweenAnchorPositionInstantiable>();
		argsPLAYTweenS1.from = from;
		argsPLAYTweenS1.to = to;
		argsPLAYTweenS1.duration = 3f;
	    argsPLAYTweenS1.Begin();

		float from2;

		float to2;

		Hashtable argsPLAYTween2;

		from2 = cameraNode.transform.localPosition.y;

		to2 = 5.6915755f;
		// A zero-time MoveTo snaps the camera to the upper height, and the next MoveTo lowers it
		// by 5 units over 2.6 seconds.
		argsPLAYTween2 = new Hashtable();
		argsPLAYTween2.Add("y", to2);
		argsPLAYTween2.Add("time", 0f);
		argsPLAYTween2.Add("easetype", "easeOutCubic");
		iTween.MoveTo(cameraNode,argsPLAYTween2);

		Hashtable argsPLAYTweenS52;
		from2 = 5.6915755f;

		to2 = 0.6915755f;
		argsPLAYTweenS52 = new Hashtable();
		argsPLAYTweenS52.Add("y", to2);
		argsPLAYTweenS52.Add("time",2.6f);
		argsPLAYTweenS52.Add("easetype", "easeOutCubic");
		iTween.MoveTo(cameraNode,argsPLAYTweenS52);

		// Here the branch is 0 and sens is -1, so AfficheEtage plays the main menu's inFromUp and
		// shows the main-menu extras.
		AfficheEtage(0);

	}

	/// <summary>
	/// Masques the toutes les etages.
	/// </summary>
	private void masqueToutEtages(){

		for (int i = 0; i < 2; i++) {
		    for (int t = 0; t<_ecrans[i].Length-1; t++) {
                _ecrans[i][t].SetActive(false);
				foreach (Transform child in _ecrans[i][t].transform) {
						GameObject go = child.gameObject;
						go.SetActive (false);
				}
			}
		}

	}

	/// <summary>
	/// Masques the etages.
	/// </summary>
	/// <param name="branch">branch.</param>
	/// <param name="index">index.</param>
	private void masqueEtage(int branch,int index){
        // Deactivates the floor and each of its direct children, so AfficheEtage must switch the
        // children back on itself.
        _ecrans[branch][index].gameObject.SetActive(false);
        foreach (Transform child in _ecrans[branch][index].transform)
        {
            GameObject go = child.gameObject;
            go.SetActive(false);
        }
	}
	/// <summary>
	/// Screens the brand shop from shop index.
	/// </summary>
	public void ScreenBrandShopFromShopIndex(){
		// From the shop index (branch 1, floor 1), this climbs to floor 2, whose shop interior
		// controller gets inFromDown and then OnShowComplete.
		if(!NavigationBusy){

		CurrentMenuBranch=1;
		Etage_superieur();
		}
	}


	/// <summary>
	/// Screens the shop from main menu.
	/// </summary>
	public void ScreenShopFromMainMenu(){
		if(!NavigationBusy){

			CurrentMenuBranch=1;
			Etage_superieur();

		}


	}
	/// <summary>
	/// Screens the multi from main menu.
	/// </summary>
	public void ScreenMultiFromMainMenu(){
        // These extras are hidden even when NavigationBusy makes the move a no-op; only a return
        // to floor 0 shows them again.
        miniProfile.SetActive(false);
        snapMenu.SetActive(false);
        supportUs.SetActive(false);
		if(!NavigationBusy){
		CurrentMenuBranch=2;
		Etage_superieur();
		}
	}

	public void ScreenSoloFromMainMenu()
	{
        var player = GameData.GetInstance();
        // Guest players get only the popup and stay on the main menu. Others go to branch 3, whose
        // floor 1 fades in through AnimationControllerSoloIndex.
        if (player.IsGuest)
        {
            player.ShowNoMoreGuestPopup();
        }
        else
        {
            miniProfile.SetActive(false);
            snapMenu.SetActive(false);
            supportUs.SetActive(false);
            if (!NavigationBusy)
            {
                CurrentMenuBranch = 3;
                Etage_superieur();

            }
        }
	}


	/// <summary>
	/// Screens the settings from main menu.
	/// </summary>
	public void ScreenSettingsFromMainMenu(){
        miniProfile.SetActive(false);
        snapMenu.SetActive(false);
        supportUs.SetActive(false);
		if(!NavigationBusy){
		CurrentMenuBranch=4;
		Etage_superieur();
		}
	}

	/// <summary>
	/// Screens the quickchallenge from multi.
	/// </summary>
	public void ScreenQuickchallengeFromMulti(){

        if (miniProfile != null)
        {
            miniProfile.SetActive(false);
        }
        snapMenu.SetActive(false);
        supportUs.SetActive(false);

        if (!NavigationBusy){
            // Keeps the current branch, so from the multiplayer index (branch 2, floor 1) it
            // reaches floor 2, where the queue animates in and UI_Multiplayer is deactivated.
            Etage_superieur();
        }
	}
	/// <summary>
	/// Shows the given floor of the current menu branch.
	/// </summary>
	/// <param name="etage_index">Floor index.</param>
	private void AfficheEtage(int etage_index)
	{
        // Any floor above 0 needs the back button. Floor 0 restores the mini profile, snap menu
        // and support panels and hides the back button.
        if (etage_index != 0)
        {
            if (!TopbarManager.GetInstance().isBackVisible)
            {
                TopbarManager.GetInstance().BackShow();
            }
        }
        else if (etage_index == 0)
        {
            miniProfile.SetActive(true);
            snapMenu.SetActive(true);
            supportUs.SetActive(true);
            TopbarManager.GetInstance().BackHide();
        }

	    // Activates the floor and re-enables the direct children that masqueEtage switched off,
	    // keeping only Holder_SoloLess inactive.
	    _ecrans[CurrentMenuBranch][etage_index].SetActive(true);

	    foreach (Transform child in _ecrans[CurrentMenuBranch][etage_index].transform) {
	        if (GameData.GetInstance().datas.player.level >= 3)
	        {

	            if (child.gameObject.name == "items")
	            {
	                child.gameObject.SetActive(true);
	            }
	            else if (child.gameObject.name == "Holder_SoloLess")
	            {
	                child.gameObject.SetActive(false);
	            }
	            else
	            {
	                child.gameObject.SetActive(true);
	            }
	        }
	        else
	        {

	            if (child.gameObject.name == "items")
	            {
	                child.gameObject.SetActive(true);
	            }
	            else if (child.gameObject.name == "Holder_SoloLess")
	            {
	                child.gameObject.SetActive(false);
	            }
	            else
	            {
	                child.gameObject.SetActive(true);
	            }
	        }
	    }


		// Moving up: the new floor plays its branch's inFromDown. E.g. at branch 3, floor 1, the
		// solo panels fade in and MainMenu is told it is hidden. Combinations not listed, such as
		// settings, get no animation call.
		if (sens == 1) {
            switch (etage_index)
            {
                case 0:
                    _ecrans[0][0].GetComponent<AnimationControllerMainMenu>().inFromDown();
                    break;
                case 1:
                    if (CurrentMenuBranch == 1)
                    {
                        _ecrans[CurrentMenuBranch][etage_index].GetComponent<AnimationControllerShopIndex>().inFromDown();
                        MainMenu.GetInstance().OnMenuHidden();
                    }
                    if (CurrentMenuBranch == 2)
                    {
                        _ecrans[CurrentMenuBranch][etage_index].GetComponent<AnimationControllerMultiIndex>().inFromDown();
                        MainMenu.GetInstance().OnMenuHidden();
                        UI_Multiplayer.instance.Activate();
                    }
                    if (CurrentMenuBranch == 3)
                    {
                        _ecrans[CurrentMenuBranch][etage_index].GetComponent<AnimationControllerSoloIndex>().inFromDown();
                        MainMenu.GetInstance().OnMenuHidden();
                    }

                    break;


                case 2:
                    if (CurrentMenuBranch == 1)
                    {
                        _ecrans[CurrentMenuBranch][etage_index].GetComponent<AnimationControllerShopInterior>().inFromDown();
                    }
                    if (CurrentMenuBranch == 2)
                    {
                        _ecrans[CurrentMenuBranch][etage_index].GetComponent<AnimationControllerMultiQueue>().inFromDown();
                        UI_Multiplayer.instance.Deactivate();
                        GUI_MatchmakingManager.Instance.OnMenuShown();
                    }

                    break;


            }


		}
		// Retourne arriere
		if (sens == -1) {
            // Moving down: floor 0 always uses the main-menu controller's inFromUp, and leaving
            // multiplayer (LastMenuBranch 2) deactivates UI_Multiplayer; at floor 1 only the shop
            // and multiplayer indexes animate.
            switch (etage_index)
            {
                case 0:
                    _ecrans[CurrentMenuBranch][etage_index].GetComponent<AnimationControllerMainMenu>().inFromUp();
                    if (LastMenuBranch == 2)
                    {
                        UI_Multiplayer.instance.Deactivate();
                    }
                    MainMenu.GetInstance().OnMenuShown();
                    break;
                case 1:
                    if (CurrentMenuBranch == 1)
                    {
                        _ecrans[CurrentMenuBranch][etage_index].GetComponent<AnimationControllerShopIndex>().inFromUp();
                    }

                    if (CurrentMenuBranch == 2)
                    {
                        _ecrans[CurrentMenuBranch][etage_index].GetComponent<AnimationControllerMultiIndex>().inFromUp();
                        GUI_MatchmakingManager.Instance.OnMenuHidden();
                        UI_Multiplayer.instance.Activate();
                    }

                    break;


            }
		}




	}

	/// <summary>
	/// Etages the superieur.
	/// </summary>
	private void Etage_superieur()
	{
        if (!NavigationBusy)
        {
			sens=1;
        	NavigationBusy=true;
		//animation OUT
		etage_lastindex = etage_index;


			// Exit animations exist only for branches 1 and 2; solo and settings leave floor 0
			// without one.
			if(CurrentMenuBranch==1 && etage_index==0){
				_ecrans[CurrentMenuBranch][etage_index].GetComponent<AnimationControllerMainMenu>().outToUp();

			}

			if(CurrentMenuBranch==1 && etage_index==1){
			_ecrans[CurrentMenuBranch][etage_index].GetComponent<AnimationControllerShopIndex>().outToUp();

			}

			if(CurrentMenuBranch==2 && etage_index==0){

				_ecrans[CurrentMenuBranch][etage_index].GetComponent<AnimationControllerMainMenu>().outToUp();
			}

			if(CurrentMenuBranch==2 && etage_index==1){

				_ecrans[CurrentMenuBranch][etage_index].GetComponent<AnimationControllerMultiIndex>().outToUp();
			}



            // Both run straight after each other, so the new floor is shown and the old one hidden
            // in this same call while the tweens play.
            etageUpTransition();
            etageUpComplete();
        }
	}

	/// <summary>
	/// Etages the inferieur.
	/// </summary>
	public void Etage_inferieur()
	{
        if (!NavigationBusy)
        {
			NavigationBusy=true;
			sens=-1;

			etage_lastindex=etage_index;

			//animation OUT

            if (etage_lastindex != -1 && etage_index != 0)
            {

				if(CurrentMenuBranch==1 && etage_index==1){
				_ecrans[CurrentMenuBranch][etage_index].GetComponent<AnimationControllerShopIndex>().outToDown();

				}

				// E.g. from the shop interior (branch 1, floor 2), outToDown disables its product
				// menu. Floor 1 then plays the shop index's inFromUp, and floor 2 is hidden.
				if(CurrentMenuBranch==1 && etage_index==2){

				_ecrans[CurrentMenuBranch][etage_index].GetComponent<AnimationControllerShopInterior>().outToDown();

				}

				if(CurrentMenuBranch==2 && etage_index==1){
					_ecrans[CurrentMenuBranch][etage_index].GetComponent<AnimationControllerMultiIndex>().outToDown();
				}

            	etageDownTransition();
            	etageDownComplete();
            }
			else
			{
				NavigationBusy=false;
				if(hcm.isEnabled)
				{
                    hcm.ShowMenu();
				}

			}
		}
	}

	/// <summary>
	/// Etages the superieur transition.
	/// </summary>
	private void etageUpTransition()
	{
		// Floor and branch are recorded before the index moves, so etageUpComplete hides the
		// screen being left.
		etage_lastindex=etage_index;
        LastMenuBranch = CurrentMenuBranch;
		etage_index++;

		AfficheEtage(etage_index);

	}

	/// <summary>
	/// Etages the inferieur transition.
	/// </summary>
	private void etageDownTransition()
	{
		etage_lastindex=etage_index;
        LastMenuBranch=CurrentMenuBranch;
		etage_index--;

		AfficheEtage(etage_index);

	}
	/// <summary>
	/// Etages the superieur complete.
	/// </summary>

	private void etageUpComplete(){

		NavigationBusy=false;
        // Arriving at the shop interior re-enables its product menu now that the floor is visible.
        if (CurrentMenuBranch == 1 && etage_index == 2)
        {
                _ecrans[CurrentMenuBranch][etage_index].GetComponent<AnimationControllerShopInterior>().OnShowComplete();
        }
        masqueEtage(LastMenuBranch, etage_lastindex);

	}

	/// <summary>
	/// Etages the inferieur complete.
	/// </summary>
	private void etageDownComplete()
	{
		NavigationBusy=false;
        masqueEtage(LastMenuBranch, etage_lastindex);
	}


	/// <summary>
	/// Activates the overlay and fades its UIPanel from 0 to 1 in one second; iTween sends the
	/// values to TweenAlphaPanel on this object.
	/// </summary>
	public void ScreenContractedByTeamOn(){
		ScreenContracted.SetActive(true);
		Hashtable argsPLAYTween;
		float to;
		float from;
		from = 0;
		to = 1;
		argsPLAYTween = new Hashtable();
		argsPLAYTween.Add("from", from);
		argsPLAYTween.Add("to", to);
		argsPLAYTween.Add("time", 1f);
		argsPLAYTween.Add("easetype", "easeOutCubic");
		argsPLAYTween.Add("onupdate", "TweenAlphaPanel");
		iTween.ValueTo(gameObject,argsPLAYTween);
	}

	/// <summary>
	/// Fades the overlay out but leaves it active and the floor unchanged, unlike
	/// ScreenContractedByTeamOff.
	/// </summary>
	public void ScreenContractedByTeamOut(){
		Hashtable argsPLAYTween;

		argsPLAYTween = new Hashtable();
		argsPLAYTween.Add("from", 1f);
		argsPLAYTween.Add("to", 0f);
		argsPLAYTween.Add("time", 1f);
		argsPLAYTween.Add("easetype", "easeOutCubic");
		argsPLAYTween.Add("onupdate", "TweenAlphaPanel");
		iTween.ValueTo(gameObject,argsPLAYTween);
	}
	public void ScreenContractedByTeamOff(){
		Hashtable argsPLAYTween;

		argsPLAYTween = new Hashtable();
		argsPLAYTween.Add("from", 1f);
		argsPLAYTween.Add("to", 0f);
		argsPLAYTween.Add("time", 1f);
		// When the fade ends, the overlay is deactivated and navigation steps back one floor
		// through Etage_inferieur.
		argsPLAYTween.Add("oncomplete", "HideScreenContractedByTeam");
		argsPLAYTween.Add("oncompletetarget", gameObject);
		argsPLAYTween.Add("easetype", "easeOutCubic");
		argsPLAYTween.Add("onupdate", "TweenAlphaPanel");
		iTween.ValueTo(gameObject,argsPLAYTween);
	}


	private void HideScreenContractedByTeam(){
		ScreenContracted.SetActive(false);
		Etage_inferieur();
	}

		void TweenAlphaPanel(float alphaValue)
		{
				    // ScreenContracted must carry a UIPanel, which is looked up again on every
				    // tween step.
				    ScreenContracted.GetComponent<UIPanel>().alpha=alphaValue;
		}
}
