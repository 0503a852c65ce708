/*
 * Switches a shop menu between sub-panels. Each entry point shows a popup for guests and stops;
 * otherwise it lays out its table and calls Open. ActiveSubBank holds the shown index, or -1 when
 * none is shown.
 */
using UnityEngine;

public class BankMenu : MonoBehaviour
{
	public GameObject[] SubBanks;
	
	public int ActiveSubBank = -1;
	
	public UITable airTable;
	public UITable moneyTable;
	public UITable paintballsTable;

	public GameObject btn_close;

	public void OpenAir()
	{
		GameData gData = GameData.GetInstance();
		if(gData.IsGuest) {
			gData.ShowNoMoreGuestPopup();
			return;
		}
		
		airTable.Reposition();
		Open(0);
	}
	
	public void OpenCash()
	{
		GameData gData = GameData.GetInstance();
		if(gData.IsGuest) {
			gData.ShowNoMoreGuestPopup();
			return;
		}
		
		moneyTable.Reposition();
		Open(1);
	}
	
	public void OpenPaintballs()
	{
		GameData gData = GameData.GetInstance();
		if(gData.IsGuest) {
			gData.ShowNoMoreGuestPopup();
			return;
		}
		
		paintballsTable.Reposition();
		Open(2);
	}
	
	/// <summary>
	/// Hides every panel before showing one, so only one is visible. As called here, 0 is air, 1 is
	/// cash and 2 is paintballs.
	/// </summary>
	public void Open(int id)
	{
		for(int i = 0; i < SubBanks.Length; i++)
			SubBanks[i].SetActive(false);

		SubBanks[id].SetActive(true);
		ActiveSubBank = id;
		btn_close.SetActive(true);
	}
	
	void CloseActive()
	{
		int i = ActiveSubBank;
		SubBanks[i].SetActive(false);
		ActiveSubBank = -1;
		btn_close.SetActive(false);		
	}
	
	void Close(int id)
	{
		// Passing -1 closes whichever panel is currently active.
		if(id == -1)
			id = ActiveSubBank;
		SubBanks[id].SetActive(false);
		ActiveSubBank = -1;
		btn_close.SetActive(false);		
	}
}
