/*
 * Holds one daily bonus day. Init parses the fixed rewards from strings, and Load sets the state
 * flags separately.
 */
using System;
using System.Linq.Expressions;

[Serializable()]
public class DailyBonusData
	{
	public DailyBonusData () {
		}
	
	public int id;
	public int dayNumber;
	public int xfpdReward;
	public int goldReward;
	public bool current;
	public bool newBonus;
	
	public void Init (string _id, string _dayNumber, string _xfpdReward, string _goldReward) 
	{
		id = int.Parse(_id);
		dayNumber = int.Parse(_dayNumber);
		xfpdReward = int.Parse(_xfpdReward);
		goldReward = int.Parse(_goldReward);
	}
	
	/// <summary>
	/// bool.Parse accepts only "true" or "false", in any case, and throws otherwise.
	/// </summary>
	public void Load (string _current, string _newBonus) 
	{
		current = bool.Parse(_current);
		newBonus = bool.Parse(_newBonus);
	}
}
