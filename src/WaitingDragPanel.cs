/*
 * Fills a waiting-list row with a player's name, level, elo and connection state, and tints its
 * background by team and row parity.
 */
using UnityEngine;

public class WaitingDragPanel : MonoBehaviour {
	public UILabel username;
	public UILabel level;
	public UILabel elo;
	public UILabel state;
	public UISprite background;
    public Color blueEvenColor;
    public Color blueOddColor;
    public Color redEvenColor;
    public Color redOddColor;
	
	public void Init (string _username, int _level, int _elo, bool _state, bool _white, bool _mine, PlayerParams.Team _team, bool _even) {
        username.text = _username;
		level.text = _level.ToString();
		elo.text = _elo.ToString();
		
		// The bracketed hex codes are inline colour tags for the label; the connected text
		// replaces this default only when _state is true.
		string _finalState = "<valid> [660000]" + Localization.instance.Get("Disconnected");
		if (_state) {
			_finalState = "<valid> [00ff1e]" + Localization.instance.Get("Connected");
		}
		state.text = _finalState;
		
		 // Teams other than Blue and Red leave the background colour unchanged.
		 if (_team == PlayerParams.Team.Blue) 
                {
                    background.color = _even ? blueEvenColor : blueOddColor;
                }
                else if (_team == PlayerParams.Team.Red)
                {
                    background.color = _even ? redEvenColor : redOddColor;
                }
	}
}
