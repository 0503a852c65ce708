/*
 * Shows the player's pseudo with a "Logged as" prefix, refreshing it each time GameData finishes
 * loading.
 */
using UnityEngine;


public class MenuIndexAvatarName : MonoBehaviour {

    public UILabel LBL_avatar_name;

    private int maxLength = 20;

	/// <summary>
	/// initialisation
	/// </summary>
    void Awake()
    {
        GameData.OnEndLoadDatas += DisplayUserName;
        DisplayUserName();
    }

    private void DisplayUserName()
    {
        string name = GameData.GetInstance().datas.player.pseudo;
        // A name of 20 or more characters keeps its first 20 and gets "..", so a name of exactly
        // 20 characters also gains the suffix.
        if (name.Length >= maxLength)
        {
            LBL_avatar_name.text = "Logged as [f6a20b]" + name.Substring(0, maxLength);
            LBL_avatar_name.text = LBL_avatar_name.text + "..";
        }
        else
        {
            LBL_avatar_name.text = "Logged as [f6a20b]" + name;
        }
    }

	void OnDestroy()
	{
		GameData.OnEndLoadDatas -= DisplayUserName;
	}
}
