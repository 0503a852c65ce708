using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoloMenuManager : MonoBehaviour
{
		
		/// <summary>
		/// Le background des lands déverouillées du Solo Mode
		/// </summary>
		public UISprite background;		
		
		public GameObject spring_rope;		
		
		public UIPanel landsPanel;
		
		public UICenterOnChild tableCenterOnChild;
				
		public UIAnchor shortcutZoneAnchor;
				
		public UITable shortcutTable;
		
		private SpringPanel landsSpringPanel;
		
		public UITable tableUI;
		
		/// <summary>
		/// Référence sur la land précédente
		/// </summary>
		private SoloMenuLand previousLand;
		
		/// <summary>
		/// Référence sur la land active
		/// </summary>
		private SoloMenuLand currentLand;
		
		/// <summary>
		/// Référence sur la land suivante
		/// </summary>
		private SoloMenuLand nextLand;
		
		/// <summary>
		/// Prefab permettant de créer des tableaux pour le scrollview
		/// </summary>
		public GameObject landsTableElement;
		
		/// <summary>
		/// Prefab permettant de créer les cases raccourcis du mode solo
		/// </summary>
		public GameObject landsShortcutElement;
		
		public List<SoloLandsData> listLands = new List<SoloLandsData>();
		
		private List<SoloMenuLand> listLandsTableElement = new List<SoloMenuLand>();
		
		private List<GameObject> listLandsShortcutElement = new List<GameObject>();
		
		/// <summary>
		/// Dernier shortcut actif
		/// </summary>
		private UISprite lastShortcut;	
		
		public string activeShortcutSpriteName;
		
		public string inactiveShortcutSpriteName;
		
		private bool initialized = false;
		
		private bool springEnded = true;
		
		//-------------------------------------------------------------------------/	
		
		private void OnEnable()
		{
			spring_rope.SetActive(false);
			tableCenterOnChild.onFinished += new SpringPanel.OnFinished(this.OnCenterOnChild);
			
			if(!initialized)
			{
				StartCoroutine(InitCoroutine());
			}
		}	
		
		private void OnDisable()
		{
			tableCenterOnChild.onFinished -= new SpringPanel.OnFinished(this.OnCenterOnChild);
		}	
	
			
		
	//-------------------------------------------------------------------------/ 	
		
		public IEnumerator InitCoroutine()
		{
			InitLands();
			
			yield return new WaitForEndOfFrame();
			
			tableCenterOnChild.Recenter();
			UpdateClipRangeSize();
			UpdateShortcutZoneAnchor();
			spring_rope.SetActive(true);

			initialized = true;

			yield return new WaitForEndOfFrame();

			RepositionTables();
		}
		
	//-------------------------------------------------------------------------/ 
			
		private void UpdateClipRangeSize()
		{
			Vector4 newVector = landsPanel.clipRange;
			newVector.z = Screen.width;
			landsPanel.clipRange = newVector;
		}
		

	//-------------------------------------------------------------------------/ 		
		private void UpdateShortcutZoneAnchor()
		{
			shortcutZoneAnchor.relativeOffset.y = -0.5f - 0.0425f * listLands.Count;
		}
		

	//-------------------------------------------------------------------------/ 	
		
		/// <summary>
		/// Instantie les lands a partir de leur nombre et de leurs themes 
		/// </summary>
		private void InitLands()
		{
    		listLands = GameData.GetInstance().datas.listSoloLands;
			
			listLandsTableElement = new List<SoloMenuLand>();
			listLandsShortcutElement = new List<GameObject>();
			
			SaveDataContainer datas = GameData.GetInstance().datas;
			
			foreach (SoloLandsData land in listLands)
			{
				GameObject newLand = NGUITools.AddChild(tableUI.gameObject, landsTableElement);
				SoloMenuLand soloLand = newLand.GetComponent<SoloMenuLand>();
				
				soloLand.SetBackgroundAnchorParent(background);
				
				soloLand.Init(this, land, datas.GetSoloLandByID(land.id+1), listLands.Count);
				
				listLandsTableElement.Add(soloLand);
				
				GameObject newLandS = NGUITools.AddChild(shortcutTable.gameObject, landsShortcutElement);
				newLandS.name = land.id+"_LandShortcutElement";
				
				UIButtonMessage btnMessage = newLandS.GetComponentInChildren<UIButtonMessage>();
				btnMessage.target = this.gameObject;
				btnMessage.functionName = "UseShortcut";
				
				listLandsShortcutElement.Add(newLandS);
			}
			
		}
	//-------------------------------------------------------------------------/ 
			
		
		/// <summary>
		/// Reposition tables for the scrollview (necessary after the instanciation for
		/// the tables to be repositionned at correct position...) 
		/// </summary>
		private void RepositionTables()
		{
			tableUI.Reposition();
			shortcutTable.Reposition();
		}
	//-------------------------------------------------------------------------/ 
		
	
		/// <summary>
		/// Hide notifications when the user drag the panel to navigate between lands
		/// </summary>
		private void OnMovingDragPanel()
		{
			if(previousLand != null)
				previousLand.HidePreviousTitle();
				
			if(currentLand != null)
				currentLand.HidePreviousTitle();
			
			if (nextLand != null)
				nextLand.HidePreviousTitle();
		}
		
	//-------------------------------------------------------------------------/ 
		
		/// <summary>
		/// Deal with the land change
		/// </summary>
		private void OnCenterOnChild()
		{
			currentLand = tableCenterOnChild.centeredObject.GetComponent<SoloMenuLand>();	
			
			int index = tableUI.children.IndexOf(tableCenterOnChild.centeredObject.transform);
			
			SelectShortcut(index);
			
			if(index != 0)
			{
				spring_rope.SetActive(false); 
            }
			else
            {
				spring_rope.SetActive(true);
           }
			
			if(index + 1 < tableUI.children.Count)
				nextLand = tableUI.children[index+1].GetComponent<SoloMenuLand>();
			else 
				nextLand = null;
			
			if(index - 1 >= 0)
				previousLand = tableUI.children[index-1].GetComponent<SoloMenuLand>();
			else
				previousLand = null;
			
			// hide the notifications of the previous and current lands, show the next one's
			if(previousLand != null)
				previousLand.HidePreviousTitle();
				
			if(currentLand != null)
				currentLand.HidePreviousTitle();
			
			if (nextLand != null)
				nextLand.ShowPreviousTitle();
			
			springEnded = true;
		}
		
	//-------------------------------------------------------------------------/ 
		
		public void SelectShortcut(int _index)
		{
			if(lastShortcut != null) 
				lastShortcut.spriteName = inactiveShortcutSpriteName;
			
			int index = _index - 1;
			
			if(index >= 0 && index < listLandsShortcutElement.Count)
			{
				lastShortcut = listLandsShortcutElement[_index-1].GetComponentInChildren<UISprite>();
				lastShortcut.spriteName = activeShortcutSpriteName;
			}
		}
		
	//-------------------------------------------------------------------------/ 
		
		public void UseShortcut(GameObject _sender)
		{
			string[] separator = { "_" };
			
			string[] splitName = 
				_sender.transform.parent.gameObject.name.Split(separator, System.StringSplitOptions.RemoveEmptyEntries);
			int id = int.Parse(splitName[0]);
			
			GoToLand(id);
		}
	
	//-------------------------------------------------------------------------/ 
		
		public void GoToLand(int _landId)
		{
			// If landsSpringPanel is null it means we never use the spring panel so we don't need to test spring ended
			// If the spring is finshed, we can start another one.
			if(landsSpringPanel == null || springEnded)
			{
				landsSpringPanel = SpringPanel.Begin(
					                                             landsPanel.gameObject, 
					                                             new Vector3(0,-45 - ((_landId>0) ? 450 : 0) - ((_landId > 1) ? 390*(_landId-1) : 0), 0 ),
					                                             8.0f);
				
				springEnded = false;
				
				landsSpringPanel.onFinished += SpecialEndSpring;
			}
		}
	
	//-------------------------------------------------------------------------/ 
		
		/// <summary>
		/// We overide the spring method to allow to be called even while the spring is running
		/// </summary>
		private void SpecialEndSpring()
		{
			landsSpringPanel.onFinished -= SpecialEndSpring;
			
			tableCenterOnChild.Recenter();
			OnCenterOnChild();
		}
	//-------------------------------------------------------------------------/ 
				
		public void PreviousLand()
		{
			int newLandIndex = currentLand.linkedLand.id - 1;
			if(newLandIndex >= 0)
				GoToLand(newLandIndex);
		}
	
	//-------------------------------------------------------------------------/ 
		public void NextLand()
		{
			int newLandIndex = currentLand.linkedLand.id + 1;
			if(newLandIndex <= listLands.Count)
				GoToLand(newLandIndex);
		}
}
