/*
 * Shows a level button in exactly one of three states: locked, new or normal. Awake hides all
 * three, and each Show method activates one state object and deactivates the other two. The normal
 * state also picks a background sprite from the star count.
 */
using UnityEngine;

public class SoloMenuLevel : MonoBehaviour
{
		public GameObject lockedState;
		
		public GameObject newState;
		
		public GameObject normalState;	
		
		public UISprite normal_Background;
		
		public UILabel normalLevelNumber;	
		
		public UILabel newLevelNumber;
		
		//-------------------------------------------------------------------------/ 
				
		/// <summary>
		/// Monobehaviour's function
		/// </summary>
		private void Awake()
		{
			HideAll();
		}
		
		//-------------------------------------------------------------------------/ 
		
		public void HideAll()
		{
			// The three state objects are not null-checked and must be assigned.
			lockedState.SetActive(false);
			newState.SetActive(false);
			normalState.SetActive(false);
			if(normal_Background != null)
				normal_Background.spriteName = "ui_ico_lvl_0s";
		}
		
		//-------------------------------------------------------------------------/ 
		
		public void ShowLockedState()
		{
			lockedState.SetActive(true);
			newState.SetActive(false);
			normalState.SetActive(false);
		}
		
		//-------------------------------------------------------------------------/ 
		
		public void ShowNewState()
		{
			lockedState.SetActive(false);
			newState.SetActive(true);
			normalState.SetActive(false);
		}
		
		//-------------------------------------------------------------------------/ 
		
		public void ShowNormalState(int _starsNumber)
		{
			lockedState.SetActive(false);
			newState.SetActive(false);
			normalState.SetActive(true);
			// The sprite name is built from the star count, e.g. 3 gives "ui_ico_lvl_3s"; HideAll
			// resets it to the zero-star sprite.
			if(normal_Background != null)
				normal_Background.spriteName = "ui_ico_lvl_" + _starsNumber + "s";
		}			
}
