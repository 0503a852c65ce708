/*
 * Record for one achievement. Init parses its definition from strings and links the reward ball
 * through GameData. Load applies the player's unlock state.
 */
using UnityEngine;
using System;

[System.Serializable]
public class AchievementData
{
	public int id;
	public string name;
	
	// Réussite
	public string statUsed;
	public int amount;
	
	// Récompense
	public int XFPD_Reward;
	public int gold_Reward;
	public int xp_Reward;
	public BallData ball_Reward;
	public int ball_Reward_Quantity;
	
	// Player status
	public bool unlocked;
	public DateTime unlock_Date;
	
	/// <summary>
	/// Every numeric field uses int.Parse, so a blank or non-numeric string throws FormatException.
	/// Balls must already be loaded in GameData for the reward lookup.
	/// </summary>
	public void Init(string _id, string _name, string _statUsed, string _amount, string _XFPD_Reward, string _gold_Reward, string _xp_Reward, string _ball_rewardID, string _ball_reward_quantity)
	{
		id = int.Parse(_id);
		name = _name;
		statUsed = _statUsed;
		amount = int.Parse(_amount);
		XFPD_Reward = int.Parse(_XFPD_Reward);
		gold_Reward = int.Parse(_gold_Reward);
		xp_Reward = int.Parse(_xp_Reward);
		
		int _ballID = int.Parse(_ball_rewardID);
		// A ball id of 0 or less means no ball reward, and ball_Reward stays null.
		if(_ballID > 0)
		{
			ball_Reward = GameData.GetInstance().datas.GetBallById(_ballID);
			
			if(ball_Reward == null)
				DB_Debug.AddLogError("No balls with ID : " + _ball_rewardID);
		}
		
		ball_Reward_Quantity = int.Parse(_ball_reward_quantity);
	}
	
	public void Load(string _unlocked, string _unlockDate)
	{
		unlocked = bool.Parse(_unlocked);
		unlock_Date = DateTime.Parse(_unlockDate);
	}
}
