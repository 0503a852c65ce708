/*
 * Fills one score row's labels from a player's stats and renames its GameObject to a key derived
 * from those stats.
 */
using UnityEngine;

public class ScoreDragPanel : MonoBehaviour {
	public UILabel pseudo;
	public UILabel rankLvl;
	public UILabel actions;
	public UILabel hits;
	public UILabel outs;
	public UISprite background;
	
	public void Init (PlayerParams.Team _team, string _pseudo, int _lvl, int _actions, int _hits, int _outs) {
        pseudo.text = _pseudo;
		rankLvl.text = _lvl.ToString();
		actions.text = _actions.ToString();
		hits.text = _hits.ToString();
		outs.text = _outs.ToString();

        // Key is 10000 minus (hits*100 + actions*10 - outs), zero-padded to six digits: 3 hits, 5
        // actions and 2 outs give 348, so the name is 009652, and higher scores get smaller names.
        name = (10000 - ((_hits * 100) + (_actions * 10) - _outs)).ToString("000000");
		
		
	}
	
	public void SetPseudo (string _pseudo) {
		pseudo.text = _pseudo;
	}
	
	public void SetLevel (int _level) {
		rankLvl.text = _level.ToString();
	}
	
	public void SetActions (int _actions) {
		actions.text = _actions.ToString();
	}
	
	public void SetHits (int _hits) {
		hits.text = _hits.ToString();
	}
	
	public void SetOuts (int _outs) {
		outs.text = _outs.ToString();
	}
}
