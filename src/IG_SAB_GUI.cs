using System.Collections.Generic;
using static PlayerParams;
using UnityEngine;

public class IG_SAB_GUI : IG_Base
{
    #region Attribute

    public UILabel remainingTime;
    public NGUI_Clignotement remainingTimeClignotement;
    public UILabel blueScore;
    public UILabel redScore;
    private int redTeamIndex;
    private int blueTeamIndex;

    public List<GameObject> bluePlayersSprites = new List<GameObject>();
    public List<GameObject> redPlayersSprites = new List<GameObject>();

    #endregion

    #region Methods

    public override void Show()
    {
        base.Show();
    }

    public override void Hide(bool _keepVisible = false)
    {
        base.Hide(_keepVisible);
    }

    public void SetRemainingTime(float _value)
    {
        if (_value > 0)
        {
            int t_min = (int)(_value / 60);
            float t_sec = Mathf.Floor(_value - t_min * 60);

            remainingTime.text = t_min.ToString("00") + ":" + t_sec.ToString("00");
        }
        else
        {
            remainingTime.text = "[FF0000]00:00[-]";
            remainingTimeClignotement.Activate();
        }
    }

    public void SetBlueScore(int _value)
    {
        blueScore.text = _value.ToString();
    }

    public void SetRedScore(int _value)
    {
        redScore.text = _value.ToString();
    }

    public void InitBluePlayers(int _nbr)
    {
        blueTeamIndex = 0;

        for (int j = 0; j < 5; j++)
        {
            if (j < _nbr)
            {
                bluePlayersSprites[j].SetActive(true);
            }
            else
            {
                if (blueTeamIndex == 0)
                {
                    blueTeamIndex = j - 1;
                }
                bluePlayersSprites[j].SetActive(false);
            }
        }
    }

    public void InitRedPlayers(int _nbr)
    {
        redTeamIndex = 0;

        for (int j = 0; j < 5; j++)
        {
            if (j < _nbr)
            {
                redPlayersSprites[j].SetActive(true);
            }
            else
            {
                if (redTeamIndex == 0)
                {
                    redTeamIndex = j - 1;
                }
                redPlayersSprites[j].SetActive(false);
            }
        }
    }

    public void BluePlayerOut()
    {
        bluePlayersSprites[blueTeamIndex].SetActive(false);
        blueTeamIndex--;
    }

    public void RedPlayerOut()
    {
        redPlayersSprites[redTeamIndex].SetActive(false);
        redTeamIndex--;
    }

    public void PauseGame()
    {
    }

    #endregion
}
