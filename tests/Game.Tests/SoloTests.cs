/*
 * Drives the game's solo mode end to end through the test host. Each test delivers messages and
 * clicks to named GameObjects, sets input buttons and axes, then polls with UnityHost.RunUntil
 * under a frame budget until the expected state appears. SoloFloor feeds level results to the
 * server as (land, level, stars) triples and waits for the summed stars before opening the solo
 * menu. Play follows a level's Play button through its two popups. LandPage builds a land page
 * straight from the resource and the saved data, without the menu scene. Input,
 * Application.platform, PlayerPrefs and the GameData instance are shared globals, so each step
 * relies on the state the previous one left.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The solo lands and levels: the menu's solo floor, the four modes' levels played from it with the keyboard, the stars
// saved on the server, and the tutorial.
public class SoloTests : ServerTest
{
	public SoloTests() : base(false) { }

	// A new account on the menu's solo floor (its stars first, as the server keeps them), on a computer: the keyboard plays.
	GameData SoloFloor(string _name, params int[] _landLevelStars)
	{
		GameData data = CreateAccount(_name.ToLower() + "@example.com", _name);
		// The arguments are read in steps of 3, so their count must be a multiple of 3 or the last
		// triple reads past the array.
		for (int i = 0; i < _landLevelStars.Length; i += 3)
			data.SendSoloProgression(_landLevelStars[i], _landLevelStars[i + 1], _landLevelStars[i + 2]);
		// The expected total sums every third value. For "Pat" with 1,1,2, 1,2,2, Range(0, 2)
		// picks indices 2 and 5, giving 2 + 2 = 4 stars. With no arguments the sum is 0.
		Assert.True(UnityHost.RunUntil(() => data.datas.GetPlayerTotalStars() == Enumerable.Range(0, _landLevelStars.Length / 3).Sum(i => _landLevelStars[i * 3 + 2]), 300));
		Application.platform = RuntimePlatform.WindowsPlayer;
		Program.Deliver("MainController ScreenSoloFromMainMenu");
		// Land 1's page appearing is taken as the sign that the menu has built its table.
		Assert.True(UnityHost.RunUntil(() => GameObject.Find("1_LandTableElement") != null, 600));
		return data;
	}

	// The level's Play on its land's page, the question validated, then the level's rules once it is loaded.
	static Mode_Base Play(int _land, int _level, string _state = "New")
	{
		// Play(1, 2) delivers "1_LandTableElement/Unlocked/Levels/2_Level/New/Play OnClick".
		// _state names the tile's state child, so an already played level needs a different value.
		Program.Deliver(_land + "_LandTableElement/Unlocked/Levels/" + _level + "_Level/" + _state + "/Play OnClick");
		WaitFor<YesNoPopup>().SendMessage("Validate");
		// The objectives popup is only awaited after the question is validated, so the order of
		// these two calls matters.
		WaitFor<ObjectifsPopup>().SendMessage("Validate");
		// Returned so tests can assert the concrete mode type of the loaded level.
		return Mode_Base.Instance;
	}

	static bool Shows(string _name, string _text)
	{
		// A substring test on the text Program.Show gives back, so a label's value can be matched
		// as part of a line such as HitTargets "4".
		return Program.Show(_name).Contains(_text);
	}

	static void Shoot(bool _pressed)
	{
		// The button stays held across frames until it is set to false, so tests pair each true
		// with a false.
		Input.SetButton("Fire1", _pressed);
	}

	static SoloMenuLand LandPage(int _id)
	{
		SaveDataContainer datas = GameData.GetInstance().datas;
		GameObject page = (GameObject)Object.Instantiate(Resources.Load("Menus/Solo/LandTableElement"));
		SoloMenuLand land = page.GetComponent<SoloMenuLand>();
		// The next land is looked up by id + 1, and FirstOrDefault gives null for the last land.
		// The first argument is passed as null.
		land.Init(null, datas.GetSoloLandByID(_id), datas.listSoloLands.FirstOrDefault(l => l.id == _id + 1), datas.listSoloLands.Count);
		return land;
	}

	static SoloMenuLevel Tile(SoloMenuLand _land, int _level)
	{
		// Tests number levels from 1, while the levels list starts at 0.
		return _land.levels[_level - 1];
	}

	[Fact]
	public void ALandAndItsLevelsOpenWithTheStarsAndTheSavedStarsComeBackOnTheNextStart()
	{
		GameData data = CreateAccount("sol@example.com", "Sol");
		SoloMenuLand quarry = LandPage(2);
		Assert.True(quarry.locked.activeSelf);
		Assert.False(quarry.unlocked.activeSelf);
		// Land 2 stays locked on a new account, and its text is checked against the localized
		// format filled with 4.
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

		// A weaker result of 1 star is sent after the 2-star one. The check after the restart
		// expects the level to still hold 2.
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
		// Level 3 is the last of land 1, so it has no next level.
		Assert.Null(camp.GetNextLevel(camp.GetLevelWithID(3)));
	}

	[Fact]
	public void AShootLevelFromItsLandCountsItsHitsAndItsStarsComeBackToTheMenu()
	{
		GameData data = SoloFloor("Sam");
		Assert.IsType<Mode_Shoot>(Play(1, 1));
		Assert.Equal(9, data.datas.player.AirActual);
		Shoot(true);
		Assert.True(UnityHost.RunUntil(() => Shows("ShootGUI", "HitTargets \"4\""), 600));
		Shoot(false);
		Assert.True(UnityHost.RunUntil(() => data.datas.GetPlayerTotalStars() == 3, 2400), "the 30 s, then the server's answer");
		// Frames pass before the end screen's text is read.
		UnityHost.RunFrames(400);
		string results = Program.Show("EndGameExploration");
		Assert.Contains("TargetsHitCompteur \"4\"", results);
		Assert.Contains("Star3", results);

		Program.Deliver("EndGameExploration/ContinueGrpButton/Continue OnClick");
		UnityHost.RunFrames(120);
		Assert.True(Shows("EndGameSoloReward", "XfpEarnedCompteur \"30\""));
		// The reward screen shows 30 XFPD earned, and the player's XFPD must reach 530.
		Assert.Equal(530, data.datas.player.XFPD);
		Program.Deliver("EndGameSoloReward/Quit OnClick");
		Assert.True(UnityHost.RunUntil(() => Application.loadedLevelName == "MainMenu", 600));
		UnityHost.RunFrames(300);
		Program.Deliver("MainController ScreenSoloFromMainMenu");
		Assert.True(UnityHost.RunUntil(() => GameObject.Find("1_LandTableElement") != null, 600));
		// Back on the menu, the played level's tile shows its three-star sprite and level 2 offers
		// a Play button.
		Assert.True(Shows("1_LandTableElement/Unlocked/Levels/1_Level", "[ui_ico_lvl_3s]"));
		Assert.NotNull(GameObject.Find("1_LandTableElement/Unlocked/Levels/2_Level/New/Play"));
	}

	[Fact]
	public void AnExplorationLevelEndsWithItsLastTargetOpensTheNextLandRestartsAndGoesOnToTheNextLevel()
	{
		// Level 1 is given 2 stars first, so level 2 can be played.
		GameData data = SoloFloor("Ida", 1, 1, 2);
		Assert.IsType<Mode_Exploration>(Play(1, 2));
		Shoot(true);
		Assert.True(UnityHost.RunUntil(() => data.datas.GetSoloLandByID(1).GetLevelWithID(2).starsCollected == 3, 1200));
		Shoot(false);
		UnityHost.RunFrames(400);
		Assert.True(Shows("EndGameExploration", "TargetsTotal \"4\""));
		Program.Deliver("EndGameExploration/ContinueGrpButton/Continue OnClick");
		Assert.Contains("Old Quarry", WaitFor<UnlockLandPopup>().message.text); // 5 stars: the second land opens
		Find<UnlockLandPopup>().SendMessage("Validate");

		Program.Deliver("EndGameSoloReward/Retry OnClick");
		WaitFor<ObjectifsPopup>().SendMessage("Validate");
		UnityHost.RunFrame();
		// After a retry the first target is back and the hit count is reset to 0.
		Assert.NotNull(GameObject.Find("Targets/Target1/Visual"));
		Assert.True(Shows("ExplorationGUI", "HitTargets \"0\""));
		Shoot(true);
		Assert.True(UnityHost.RunUntil(() => GameObject.Find("EndGameExploration") != null, 1200));
		Shoot(false);

		// With no air, NextLevel shows the warning and the scene stays Solo_Exploration. Once air
		// is restored to 9, moving to the next level leaves 8.
		data.datas.player.AirActual = 0;
		Program.Deliver("EndGameExploration/NextGrpButtons/NextLevel OnClick");
		Assert.Equal(Localization.instance.Get("CantPlaySolo"), WaitFor<AirWarningPopup>().title.text);
		Assert.Equal("Solo_Exploration", Application.loadedLevelName);
		data.datas.player.AirActual = 9;
		Program.Deliver("EndGameExploration/NextGrpButtons/NextLevel OnClick");
		Assert.True(UnityHost.RunUntil(() => Application.loadedLevelName == "Solo_Parcours", 600));
		Assert.Equal(8, data.datas.player.AirActual);
	}

	[Fact]
	public void AParcoursLevelIsLostWhenTheTimeRunsOutAndWonAtTheEndLine()
	{
		// Levels 1 and 2 are given 2 stars each so level 3 can be played.
		GameData data = SoloFloor("Pat", 1, 1, 2, 1, 2, 2);
		Assert.IsType<Mode_Parcours>(Play(1, 3));
		// With no input, the level runs until its end screen appears.
		Assert.True(UnityHost.RunUntil(() => GameObject.Find("EndGameExploration") != null, 2400));
		UnityHost.RunFrames(400);
		// A lost level offers no NextLevel button, either on the end screen or on the reward
		// screen.
		Assert.Null(GameObject.Find("EndGameExploration/NextGrpButtons/NextLevel"));
		Program.Deliver("EndGameExploration/ContinueGrpButton/Continue OnClick");
		UnityHost.RunFrames(60);
		Assert.Null(GameObject.Find("EndGameSoloReward/NextLevel"));
		// The loss saves 0 stars but still marks the level as played.
		Assert.Equal(0, data.datas.GetSoloLandByID(1).GetLevelWithID(3).starsCollected);
		Assert.True(data.datas.GetSoloLandByID(1).GetLevelWithID(3).alreadyPlayed);

		Program.Deliver("EndGameSoloReward/Retry OnClick");
		WaitFor<ObjectifsPopup>().SendMessage("Validate");
		Shoot(true);
		// Moving forward while shooting reaches the end line.
		Input.SetAxis("Deplacement_Y", 1);
		Assert.True(UnityHost.RunUntil(() => data.datas.GetSoloLandByID(1).GetLevelWithID(3).starsCollected == 3, 1800), "the targets add time, the end line ends it");
		UnityHost.RunFrames(400);
		Program.Deliver("EndGameExploration/ContinueGrpButton/Continue OnClick");
		UnityHost.RunFrames(60);
		Assert.True(Shows("EndGameSoloReward", "XpEarnedCompteur \"30\"") && Shows("EndGameSoloReward", "XfpEarnedCompteur \"60\""));
		Program.Deliver("EndGameSoloReward/Retry OnClick");
		WaitFor<ObjectifsPopup>().SendMessage("Validate");
		Assert.True(UnityHost.RunUntil(() => GameObject.Find("EndGameExploration") != null, 900), "the end line ends a retry too");
		// The log must show two completions, one for the win and one for the retry.
		Assert.Equal(2, Debug.logLines.Count(l => l.Contains("level 3 completed with 3 stars")));
	}

	[Fact]
	public void TheVIPEscortedToTheEndLineKeepsItsLivesWhenTheTargetsOnItsWayAreShot()
	{
		GameData data = SoloFloor("Vic", 1, 1, 2, 1, 2, 2);
		Assert.IsType<Mode_Escorte>(Play(2, 1));
		Shoot(true);
		Assert.True(UnityHost.RunUntil(() => Shows("EscortGUI", "HitTargets \"3\""), 900));
		Shoot(false);
		Assert.True(UnityHost.RunUntil(() => data.datas.GetSoloLandByID(2).GetLevelWithID(1).alreadyPlayed, 1800));
		// Shooting the targets on the way leaves the VIP with no impacts and the level with 3
		// stars.
		Assert.Equal(0, Object.FindObjectOfType<VIP>().VipImpacts);
		Assert.Equal(3, data.datas.GetSoloLandByID(2).GetLevelWithID(1).starsCollected);

		Program.Deliver("EndGameExploration/NextGrpButtons/Retry OnClick");
		WaitFor<ObjectifsPopup>().SendMessage("Validate");
		Assert.True(UnityHost.RunUntil(() => Shows("EscortGUI", "LifesLost \"0\""), 1800), "each target left standing costs a life");
		Assert.True(UnityHost.RunUntil(() => GameObject.Find("EndGameExploration") != null, 1800));
		UnityHost.RunFrames(400);
		Assert.DoesNotContain("Star1", Program.Show("EndGameExploration")); // the win's stars are not shown again
	}

	[Fact]
	public void ThePauseMenuRestartsTheLevelOrQuitsItWithoutSavingStars()
	{
		GameData data = SoloFloor("Pam");
		Play(1, 1);
		UnityHost.RunFrames(30);
		Program.Deliver("BtnPause OnClick");
		Program.Deliver("PauseMenuExploration/Restart OnClick");
		WaitFor<ObjectifsPopup>().SendMessage("Validate");
		Program.Deliver("BtnPause OnClick");
		Program.Deliver("PauseMenuExploration/Quit OnClick");
		Assert.True(UnityHost.RunUntil(() => Application.loadedLevelName == "MainMenu", 600));
		UnityHost.RunFrames(60);
		// Quitting from the pause menu leaves the level unplayed in the saved data.
		Assert.False(data.datas.GetSoloLandByID(1).GetLevelWithID(1).alreadyPlayed);
	}

	[Fact]
	public void TheShortcutsAndArrowsCentreTheLands()
	{
		SoloFloor("Lou");
		UICenterOnChild centre = GameObject.Find("SoloMenu/Lands/Table").GetComponent<UICenterOnChild>();
		Assert.True(UnityHost.RunUntil(() => centre.centeredObject != null && centre.centeredObject.name == "1_LandTableElement", 300));
		UnityHost.RunFrames(60); // the floor's first spring
		Program.Deliver("2_LandShortcutElement/Button OnClick");
		Assert.True(UnityHost.RunUntil(() => centre.centeredObject.name == "2_LandTableElement", 600));
		// The shortcut of the centred land shows its "on" sprite.
		Assert.True(Shows("2_LandShortcutElement", "[ui_solo_shortcut_on]"));
		Program.Deliver("SoloMenu/Previous OnClick");
		Assert.True(UnityHost.RunUntil(() => centre.centeredObject.name == "1_LandTableElement", 600));
		Assert.True(Shows("1_LandShortcutElement", "[ui_solo_shortcut_on]"));
		Program.Deliver("SoloMenu/Next OnClick");
		Assert.True(UnityHost.RunUntil(() => centre.centeredObject.name == "2_LandTableElement", 600));
	}

	[Fact]
	public void ALevelNeedsAirAndALockedLandHasNoLevelToPlay()
	{
		GameData data = SoloFloor("Al");
		// A locked land has no Unlocked child, so none of its levels can be clicked.
		Assert.Null(GameObject.Find("2_LandTableElement/Unlocked"));
		Assert.True(Shows("2_LandTableElement", "4 more stars"));
		data.datas.player.AirActual = 0;
		Program.Deliver("1_LandTableElement/Unlocked/Levels/1_Level/New/Play OnClick");
		Assert.Equal(Localization.instance.Get("CantPlaySolo"), WaitFor<AirWarningPopup>().title.text);
		// Without air, the level's question popup never opens.
		Assert.Null(Find<YesNoPopup>());
	}

	Tuto1 StartTutorial()
	{
		Program.CreateMenuScene();
		// The menu scene is entered as a guest before the tutorial is started.
		WaitFor<ChoicePopup>().SendMessage("Guest");
		WaitForLoad(1);
		Application.platform = RuntimePlatform.WindowsPlayer;
		Program.Deliver("MainMenu PlayTutorial");
		// The welcome layer's Ok button is the sign that the tutorial has loaded.
		Assert.True(UnityHost.RunUntil(() => GameObject.Find("TutoGUI(Clone)/Content/Layer_Tuto_Welcome/Ok") != null, 600));
		return Object.FindObjectOfType<Tuto1>();
	}

	[Fact]
	public void TheTutorialGoesFromItsWelcomeToItsVictoryAndIsMarkedDone()
	{
		Tuto1 tuto = StartTutorial();
		Program.Deliver("TutoGUI(Clone)/Content/Layer_Tuto_Welcome/Ok OnClick");
		Shoot(true);
		// Each state is reached by the input set just before it: shooting, then moving forward,
		// then running.
		Assert.True(UnityHost.RunUntil(() => tuto.currentState == Tuto1.Tuto1States.MoveCheckpoint0, 600));
		Shoot(false);
		Input.SetAxis("Deplacement_Y", 1);
		Assert.True(UnityHost.RunUntil(() => tuto.currentState == Tuto1.Tuto1States.Run, 600));
		Input.SetButton("Run", true);
		Assert.True(UnityHost.RunUntil(() => tuto.currentState == Tuto1.Tuto1States.MoveCrawl10, 600));
		Input.SetButton("Run", false);
		Assert.True(UnityHost.RunUntil(() => GameObject.Find("TutoGUI(Clone)/Content/Layer_Tuto_Victory/Ok") != null, 900));
		Input.SetAxis("Deplacement_Y", 0);

		Program.Deliver("TutoGUI(Clone)/Content/Layer_Tuto_Victory/Ok OnClick");
		// The victory's Ok button marks the tutorial done in PlayerPrefs before the menu loads.
		Assert.Equal(1, PlayerPrefs.GetInt("TutoDone"));
		Assert.True(UnityHost.RunUntil(() => Application.loadedLevelName == "MainMenu", 600));
	}

	[Fact]
	public void TheTutorialSkippedAfterItsQuestionGoesBackToTheMenu()
	{
		StartTutorial();
		Program.Deliver("Tuto WantToSkip");
		WaitFor<YesNoPopup>().SendMessage("Validate");
		Assert.Equal(1, PlayerPrefs.GetInt("TutoDone"));
		Assert.True(UnityHost.RunUntil(() => Application.loadedLevelName == "MainMenu", 600));
	}

	[Fact]
	public void TheTutorialPlayedAgainAndSkippedLeavesTheBallsAsTheyWere()
	{
		// The tutorial is marked done beforehand, so this run counts as played again.
		PlayerPrefs.SetInt("TutoDone", 1);
		StartTutorial();
		Program.Deliver("Tuto WantToSkip");
		WaitFor<YesNoPopup>().SendMessage("Validate");
		Assert.True(UnityHost.RunUntil(() => Application.loadedLevelName == "MainMenu", 600));
		// Exactly one ball with id 1 must remain in the saved list.
		Assert.Single(GameData.GetInstance().datas.listBalls, b => b.id == 1);
	}
}
