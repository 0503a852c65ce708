using System.Linq;
using UnityEngine;
using Xunit;

// The solo lands and levels: the menu's pages, the stars saved on the server, the levels' rules.
public class SoloTests : ServerTest
{
	public SoloTests() : base(false) { }

	static SoloMenuLand LandPage(int _id)
	{
		SaveDataContainer datas = GameData.GetInstance().datas;
		GameObject page = (GameObject)Object.Instantiate(Resources.Load("Menus/Solo/LandTableElement"));
		SoloMenuLand land = page.GetComponent<SoloMenuLand>();
		land.Init(null, datas.GetSoloLandByID(_id), datas.listSoloLands.FirstOrDefault(l => l.id == _id + 1), datas.listSoloLands.Count);
		return land;
	}

	static SoloMenuLevel Tile(SoloMenuLand _land, int _level)
	{
		return _land.levels[_level - 1];
	}

	[Fact]
	public void ALandAndItsLevelsOpenWithTheStarsAndTheSavedStarsComeBackOnTheNextStart()
	{
		GameData data = CreateAccount("sol@example.com", "Sol");
		SoloMenuLand quarry = LandPage(2);
		Assert.True(quarry.locked.activeSelf);
		Assert.False(quarry.unlocked.activeSelf);
		Assert.Equal(string.Format(Localization.instance.Get("LandLocked"), 4), quarry.lockedText.text);
		SoloMenuLand camp = LandPage(1);
		Assert.True(Tile(camp, 1).newState.activeSelf);
		Assert.True(Tile(camp, 2).lockedState.activeSelf);

		data.SendSoloProgression(1, 1, 2);
		Assert.True(UnityHost.RunUntil(() => data.datas.GetPlayerTotalStars() == 2, 300));
		Assert.Equal(520, data.datas.player.XFPD);
		camp = LandPage(1);
		Assert.True(Tile(camp, 1).normalState.activeSelf);
		Assert.Equal("ui_ico_lvl_2s", Tile(camp, 1).normal_Background.spriteName);
		Assert.True(Tile(camp, 2).newState.activeSelf);

		data.SendSoloProgression(1, 1, 1);
		UnityHost.RunFrames(30);
		NextStart();
		WaitForLoad(2);
		Assert.Equal(2, GameData.GetInstance().datas.GetSoloLandByID(1).GetLevelWithID(1).starsCollected);
	}

	[Fact]
	public void TheNextLevelIsTheLandsFollowingOneAndTheLastHasNone()
	{
		CreateAccount("nel@example.com", "Nel");
		SoloLandsData camp = GameData.GetInstance().datas.GetSoloLandByID(1);
		Assert.Equal("Solo_Exploration", camp.GetNextLevel(camp.GetLevelWithID(1)).sceneName);
		Assert.Null(camp.GetNextLevel(camp.GetLevelWithID(3)));
	}
}
