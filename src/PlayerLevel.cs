/*
 * Works out the player's level from XP and, when the level changes, queues reward popups as
 * children of this object, hiding the other children while they show. updateXp resets the shared
 * counter nbPopUp, fills popUps through SetPopUp and shows the popup at index 0. Each popup's
 * HidePanel calls HidePopup with its own index, which destroys it and shows the next one. After
 * the last popup, every child is made active again. nbPopUp is both the next free slot and the end
 * of the queue.
 */
using UnityEngine;

public class PlayerLevel : MonoBehaviour
{

    #region Variables
    private GameData _Data;
    private Object popUpReward;
    private Localization _Loc;
    private int nbPopUp = 0;
    private GameObject[] popUps = new GameObject[5];
    
    /// <summary>
    /// XP needed for each next level. The first entry covers levels 2 to 5, each later entry covers
    /// five levels, and the last entry repeats once the table runs out.
    /// </summary>
    private int[] arrayPalier = { 100, 170, 220, 300, 370, 400 };

    #endregion
    // Use this for initialization
    void Awake()
    {
        _Data = GameData.GetInstance();
        popUpReward = Resources.Load("UI Msgbox InGame Reward");
        _Loc = Localization.instance;
    }

    /// <summary>
    /// Creates one hidden popup under this object in level-up or unlock layout. It gives the popup
    /// its queue index and this object as parent, so the popup's HidePanel can report back to
    /// HidePopup.
    /// </summary>
    private void SetPopUp(bool _UnlockMode, string _text1, string _text2)
    {
        GameObject _prefab = NGUITools.AddChild(gameObject, popUpReward as GameObject);
        if (_UnlockMode)
            _prefab.GetComponent<PopUpRewardSetAttributes>().SetUnlockMode();
        else
            _prefab.GetComponent<PopUpRewardSetAttributes>().SetLevelUpMode();

        _prefab.GetComponent<PopUpRewardSetAttributes>().SetLineString(_text1, _text2);
        _prefab.GetComponent<PopUpRewardSetAttributes>().index = nbPopUp;
        _prefab.GetComponent<PopUpRewardSetAttributes>().parent = gameObject;
        _prefab.SetActive(false);
        // The array starts with five slots and grows by one per extra popup. A jump from level 1
        // to 40 queues eleven popups: one level-up, one each for levels 3, 5, 10 and 15, and two
        // each for levels 20, 30 and 40.
        if (nbPopUp >= popUps.Length)
            System.Array.Resize(ref popUps, nbPopUp + 1);
        popUps.SetValue(_prefab, nbPopUp);

        nbPopUp++;

    }

    /// <summary>
    /// Runs when a shown popup is closed. It destroys that popup and shows the next queued index,
    /// or, once the queue is exhausted, reactivates all direct children that updateXp hid.
    /// </summary>
    public void HidePopup(int _index)
    {
        Destroy(popUps[_index]);
        _index++;
        if (_index < nbPopUp)
            ShowPopUps(_index);
        else
        {
            foreach (Transform _child in gameObject.transform)
            {
                _child.gameObject.SetActive(true);
            }
        }
    }

    void ShowPopUps(int _index)
    {
        popUps[_index].SetActive(true);
    }

    /// <summary>
    /// The summed XP is used here only to derive newLevel. Popups and reward sends happen only for
    /// non-guests whose level changed.
    /// </summary>
    public void updateXp(int _xpEarned)
    {
        // recupere le level du joueur IN GAME
        int _XP = GameData.GetInstance().datas.player.XP;

        // met a jour son xp
        _XP += _xpEarned;

        // recuperele level actuel
        int oldLevel = GameData.GetInstance().datas.player.level;

        int newLevel = 1;
        int xp = 0;
        int indexPalier = 0;
        int indexError = 1;

        // detecte s'il y a un palier en fonction de l'exp du joueur
        if (_XP >= 100)
        {
            // Each pass adds the next threshold and counts one level until the running total
            // exceeds the XP. indexError reaches 5 on the fifth pass, so the table index moves
            // every five passes. Thresholds are 100, 200, 300, 400, then 570, 740 and so on. For
            // example, 250 XP passes 100 and 200, stops at 300 with newLevel 4, and the decrement
            // gives level 3.
            while (_XP >= xp)
            {
                if (indexError % 5 == 0)
                    indexPalier++;

                if (indexPalier >= arrayPalier.Length)
                    xp += arrayPalier[5];
                else
                    xp += arrayPalier[indexPalier];

                newLevel++;
                indexError++;

            }

            // The loop counts one level past the last threshold reached, so one is taken off.
            // Below 100 XP the loop is skipped and the level stays 1.
            newLevel--;
        }

        // On envoi que si le joueur n'est pas guest
        if (!GameData.GetInstance().IsGuest)
        {
            if (oldLevel != newLevel)
            {
                GameData.GetInstance().datas.player.level = newLevel;
                // A level change starts a new queue, so the level-up popup always sits at index 0,
                // where ShowPopUps(0) begins.
                nbPopUp = 0;
                foreach (Transform _child in gameObject.transform)
                {
                    _child.gameObject.SetActive(false);
                }

                SetPopUp(false, _Loc.Get("UnlockLevelUp"), string.Format(_Loc.Get("LevelUpMessage"), newLevel.ToString()));
            }

            // Each unlock checks whether the threshold was crossed rather than matched. A jump
            // from level 2 to 12 therefore queues the level 3, 5 and 10 unlocks together.
            if (oldLevel < 3 && newLevel >= 3)
            {
                SetPopUp(true, _Loc.Get("UnlockSolo"), _Loc.Get("UnlockMessageMode"));
            }

            if (oldLevel < 5 && newLevel >= 5)
            {
                SetPopUp(true, _Loc.Get("UnlockBuzzer"), _Loc.Get("UnlockMessageMode"));
            }

            if (oldLevel < 10 && newLevel >= 10)
            {
                _Data.SendChangeLevelReward(4, newLevel);
                SetPopUp(true, _Loc.Get("UnlockFluo"), _Loc.Get("UnlockMessageEquipment"));
            }

            if (oldLevel < 15 && newLevel >= 15)
            {
                SetPopUp(true, _Loc.Get("UnlockTeamDeathmatch"), _Loc.Get("UnlockMessageMode"));
            }

            if (oldLevel < 20 && newLevel >= 20)
            {
                _Data.SendChangeLevelReward(6, newLevel);
                SetPopUp(true, _Loc.Get("UnlockMk47"), _Loc.Get("UnlockMessageEquipment"));
                SetPopUp(true, _Loc.Get("UnlockDomination"), _Loc.Get("UnlockMessageMode"));
            }

            if (oldLevel < 30 && newLevel >= 30)
            {
                _Data.SendChangeLevelReward(48, newLevel);
                SetPopUp(true, _Loc.Get("UnlockBolter"), _Loc.Get("UnlockMessageEquipment"));
                SetPopUp(true, _Loc.Get("UnlockSlide"), _Loc.Get("UnlockMessageMouvement"));
            }

            if (oldLevel < 40 && newLevel >= 40)
            {
                _Data.SendChangeLevelReward(50, newLevel);
                SetPopUp(true, _Loc.Get("UnlockSandDust"), _Loc.Get("UnlockMessageEquipment"));
                SetPopUp(true, _Loc.Get("UnlockJump"), _Loc.Get("UnlockMessageMouvement"));
            }

            // The closing send uses 0 with the new level, after any threshold-specific sends
            // above. It then displays the first queued popup.
            if (oldLevel != newLevel)
            {
                _Data.SendChangeLevelReward(0, newLevel);
                ShowPopUps(0);
            }
        }
    }
}
