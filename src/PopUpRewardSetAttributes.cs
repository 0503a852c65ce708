/*
 * Drives one reward popup. It switches between the level-up and unlock layouts and fills two text
 * labels. On HidePanel it hands its queue index to the PlayerLevel on parent, which destroys it
 * and shows the next popup.
 */
using System;
using UnityEngine;

public class PopUpRewardSetAttributes : MonoBehaviour
{

    public GameObject LevelUp;
    public GameObject UnlockItems;
    public UILabel line1;
    public UILabel line2;
    public int index;
    public GameObject parent;

    #region Methode

    public void SetUnlockMode()
    {
        LevelUp.SetActive(false);
        UnlockItems.SetActive(true);
    }

    public void SetLevelUpMode()
    {
        LevelUp.SetActive(true);
        UnlockItems.SetActive(false);
    }

    public void SetLineString(String _text1, String _text2)
    {
        line1.text = _text1;
        line2.text = _text2;
    }

    public void HidePanel()
    {
        parent.GetComponent<PlayerLevel>().HidePopup(index);
    }

    #endregion
}
