using UnityEngine;

// The competition's rewards, after its scores: won or lost, and the XFPD and XP earned from the game type's rates
// (base, each hit, each decisive action, the victory).
public class IG_EndGameRewards : IG_Base
{
	public UILabel title;
	public NGUI_Label_Compteur xfpEarned;
	public NGUI_Label_Compteur expEarned;

	public override void Show()
	{
		base.Show();
		PromoManager.CheckPromotion();
		Competition competition = FindObjectOfType<Competition>();
		int playerID = PhotonNetwork.player.ID;
		bool winner = competition.winner != PlayerParams.Team.None && competition.winner == competition.GetTeamOfPlayer(playerID);
		title.text = string.Format("<h1> {0} </h1>", Localization.instance.Get(winner ? "Congrats!" : "YouLose"));

		GameTypeData gameType = GameData.GetInstance().datas.GetGameTypeById((int)UIGameMode.GameMode.Competition);
		int hits = competition.GetHits(playerID);
		int actions = competition.GetActions(playerID);
		int xfpd = gameType.XFPD_base + gameType.XFPD_hit * hits + gameType.XFPD_objective * actions + (winner ? gameType.XFPD_victory : 0);
		int xp = (gameType.xp_base + gameType.xp_hit * hits + gameType.xp_objective * actions + (winner ? gameType.xp_victory : 0)) * GameData.GetInstance().datas.player.boostXp;
		xfpEarned.ActiveCompteur(0, xfpd, 0f);
		expEarned.ActiveCompteur(0, xp, 0f);
	}
}
