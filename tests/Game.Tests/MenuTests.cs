/*
 * Checks the menu's popups and player features as their callers use them. PopupTests builds only
 * the popup builder: it creates each popup by reflection and calls the Init overloads that game
 * code calls. MenuTests starts from a guest or a registered account on the server and follows menu
 * actions through to scene objects, PlayerPrefs, the audio mixer and the data loaded again on a
 * later start. The pattern NextStart followed by WaitForLoad(2) restarts the game and waits for
 * the second load, so what a test then reads came back from the server rather than from memory.
 * Messages take the form object name, method and arguments, and Label reads text back by hierarchy
 * path.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The menu's popups, as their callers open them.
public class PopupTests : EngineTest
{
	public PopupTests()
	{
		// Creates the PopupBuilder that every test here reaches through PopupBuilder.GetInstance.
		Program.CreatePopupBuilder();
	}

	[Fact]
	public void EachPopupThatPopupBuilderCreatesComesFromItsPrefab()
	{
		// Every public parameterless method whose name starts with Create is called on the
		// builder. Each result must fit that method's declared return type, so a prefab that
		// carries the wrong component fails.
		foreach (MethodInfo create in typeof(PopupBuilder).GetMethods().Where(m => m.Name.StartsWith("Create") && m.GetParameters().Length == 0))
			Assert.IsAssignableFrom(create.ReturnType, create.Invoke(PopupBuilder.GetInstance(), null));
		// A stricter check for this one popup: the exact type SocialPopup, not only a type
		// assignable to the declared one.
		Assert.IsType<SocialPopup>(PopupBuilder.GetInstance().CreateSocialPopup());
	}

	[Fact]
	public void AYesNoPopupGivenSixArgumentsRunsOnlyTheHandlerOfTheButtonPressed()
	{
		string ran = "";
		// Both handlers append to the same string, so its final value shows which handlers ran, in
		// what order and how many times.
		Popup.ObjectDelegate yes = p => ran += "yes ", no = p => ran += "no ";
		PopupBuilder.GetInstance().CreateYesNoPopup().Init("Quit", "Really?", yes, null, no, null); // as MainMenu's quit popup
		// Validate runs only the first handler, which gives "yes " and no "no ".
		Program.Deliver("YesNoPopup(Clone) Validate");
		Assert.Equal("yes ", ran);

		PopupBuilder.GetInstance().CreateBuyPromoPopup().Init("Promotion", "Buy it?", yes, null, no, null); // as PromoManager
		UnityHost.RunFrame();
		// Cancel on the promotion popup runs only its no handler, so the string becomes "yes no ".
		Program.Deliver("BuyPromoPopup(Clone) Cancel");
		Assert.Equal("yes no ", ran);
	}

	[Fact]
	public void TheSoloObjectivesPopupTakesTheFiveArgumentsOfTheGameModes()
	{
		bool valid = false;
		ObjectifsPopup popup = PopupBuilder.GetInstance().CreateObjectifsSoloPopup();
		popup.Init("Shoot", "One", "Two", "Three", p => valid = true); // as Mode_Shoot.ShowRules
		// The three body texts land in message, message2 and message3 in the order they were
		// passed.
		Assert.Equal("One Two Three", popup.message.text + " " + popup.message2.text + " " + popup.message3.text);

		// Validate calls the delegate passed last to Init.
		popup.Validate();
		Assert.True(valid);
	}
}

// The menu's jobs for a player on the web-service stand-in.
public class MenuTests : ServerTest
{
	public MenuTests() : base(false) { }

	[Fact]
	public void AnInvalidMailIsRefusedByTheAccountPopupWhoseRadioButtonsKeepTheAnswer()
	{
		Program.CreateMenuScene();
		// Cancelling the login choice leads to the account creation popup.
		WaitFor<ChoicePopup>().SendMessage("Cancel");
		WaitFor<AccountPopup>();
		UnityHost.RunFrame();
		Program.Deliver("PaintballerYes OnClick");
		// Choosing Yes sets the static responseCB and switches the other radio button's sprite
		// off.
		Assert.True(AccountPopup.responseCB);
		Assert.Equal("ui_radio_off", GameObject.Find("PaintballerNo").GetComponent<UISprite>().spriteName);
		// The address has no @, so validation must refuse it with the localized EmailError text.
		Type("Email", "eve.example.com");
		Type("Login", "Eve");
		Type("Password", "secret1");
		Type("PasswordCheck", "secret1");
		Program.Deliver("AccountPopup(Clone) Validate");

		Assert.Equal(Localization.instance.Get("EmailError"), WaitFor<ValidationPopup>().message.text);
		// The account popup stays open after the refusal. 30 more frames show that no data load
		// happened.
		Assert.NotNull(Find<AccountPopup>());
		UnityHost.RunFrames(30);
		Assert.Equal(0, loads);
	}

	[Fact]
	public void XpEarnedInAGameRaisesTheLevelShowsEachRewardInTurnAndReachesTheServer()
	{
		GameData data = CreateAccount("gil@example.com", "Gil");
		GameObject rewards = new GameObject("Rewards");
		// A Scores child under Rewards, so the test can check it is hidden while reward panels
		// show and back once the last one is dismissed.
		new GameObject("Scores").transform.parent = rewards.transform;
		PlayerLevel level = rewards.AddComponent<PlayerLevel>();

		level.updateXp(450); // as IG_EndGameRewards_* at the end of a game
		// 450 XP gives level 5, which yields one level up panel and two unlock panels. Only the
		// first panel is active.
		Assert.Equal(5, data.datas.player.level);
		PopUpRewardSetAttributes[] panels = rewards.GetComponentsInChildren<PopUpRewardSetAttributes>(true);
		Assert.Equal(new[] { "Level up", "Solo unlocked", "Buzzer unlocked" }, panels.Select(p => p.line1.text));
		Assert.Equal(new[] { true, false, false }, panels.Select(p => p.gameObject.activeSelf));
		Assert.False(GameObject.Find("Scores") != null);

		// Hiding a panel activates the next one, so the rewards are shown one at a time.
		panels[0].HidePanel();
		Assert.True(panels[1].gameObject.activeSelf);
		panels[1].HidePanel();
		panels[2].HidePanel();
		UnityHost.RunFrame();
		Assert.NotNull(GameObject.Find("Scores"));

		UnityHost.RunFrames(60);
		int saved = 0; // as the server gives it, before the menu works it out again from the XP
		// Replaces the end-of-load hook to capture the level as loaded, before the menu works it
		// out again. The replacement also increments loads so this load is still counted.
		GameData.OnEndLoadDatas = () => { loads++; saved = GameData.GetInstance().datas.player.level; };
		NextStart();
		WaitForLoad(2);
		Assert.Equal(5, saved);
	}

	[Fact]
	public void ALevelReachedToTheXpAndASecondLevelUpShowTheirPanels()
	{
		GameData data = CreateAccount("ivy@example.com", "Ivy");
		GameObject rewards = new GameObject("Rewards");
		PlayerLevel level = rewards.AddComponent<PlayerLevel>();

		level.updateXp(100); // level 2 begins at 100
		Assert.Equal(2, data.datas.player.level);
		// The single level up panel is dismissed so that the next update starts from a clear set
		// of panels.
		rewards.GetComponentInChildren<PopUpRewardSetAttributes>().HidePanel();
		UnityHost.RunFrame();

		level.updateXp(3850); // level 20 begins at 3850: the level up and six unlocks
		Assert.Equal(20, data.datas.player.level);
		PopUpRewardSetAttributes[] panels = rewards.GetComponentsInChildren<PopUpRewardSetAttributes>(true);
		Assert.Equal(7, panels.Length);
		Assert.True(panels[0].gameObject.activeSelf);
	}

	[Fact]
	public void TheMiniProfileShowsTheLevelAndXpBarAndTheCommunityProfileTheSame()
	{
		GameData data = CreateAccount("hal@example.com", "Hal");
		data.datas.player.XP = 350; // level 4 begins at 300 and lasts 100
		Program.Deliver("MainController ScreenSettingsFromMainMenu");
		// Going up to the settings and back down refreshes the mini profile from the changed XP.
		Program.Deliver("MainController Etage_inferieur");
		Assert.Equal("LEVEL [ffa102]4", Label("MiniProfile/Level"));
		// The bar is the progress inside the level: (350 − 300) / 100 = 0.5.
		Assert.Equal(0.5f, GameObject.Find("MiniProfile/XpBar").GetComponent<UISprite>().fillAmount, 4);

		Program.Deliver("MainMenu OnCommunityButtonPressed");
		Assert.False(GameObject.Find("Floor0") != null);
		// The community profile shows the same level with its own markup and the same 0.5 gauge.
		Assert.Equal("LEVEL [ffb400]4[-]", Label("Community/Panel/Profile/Level"));
		Assert.Equal("XP 350", Label("Community/Panel/Profile/Experience"));
		Assert.Equal(0.5f, GameObject.Find("Community/Panel/Profile/LevelGauge").GetComponent<UISprite>().fillAmount, 4);
		Program.Deliver("Community OnBackPressed");
		Assert.NotNull(GameObject.Find("Floor0"));
		// Leaving the community view removes its panel and shows floor 0 again.
		Assert.Null(GameObject.Find("Community/Panel"));

		data.datas.player.XP = 300;
		Program.Deliver("MainController ScreenSettingsFromMainMenu");
		Program.Deliver("MainController Etage_inferieur");
		// XP of exactly 300 is still level 4, so the level's lower bound belongs to that level.
		Assert.Equal("LEVEL [ffa102]4", Label("MiniProfile/Level"));
	}

	[Fact]
	public void TheNewsListComesWithTheDataAndOnlyANewPostIsAnnounced()
	{
		CreateAccount("ivy@example.com", "Ivy");
		UnityHost.RunFrames(5);
		// The label announces a post not yet read, and opening the news removes it.
		Assert.NotNull(GameObject.Find("MiniProfile/NewsLabel"));
		Program.Deliver("MiniProfile OpenNews");
		Assert.Null(GameObject.Find("MiniProfile/NewsLabel"));
		Assert.Equal("The Ruins field is open for Deathmatch and King of the Hill.", Label("News/Table/0_actuElement/Message"));
		Assert.Equal("Welcome[-]\n2014-05-01 10:00:00", Label("News/Table/1_actuElement/Title"));
		Program.Deliver("News/Close ShowMenu");
		Assert.Null(GameObject.Find("News"));
		Assert.NotNull(GameObject.Find("Floor0"));

		NextStart();
		WaitForLoad(2);
		UnityHost.RunFrames(5);
		// On the next start the same posts come with the data but none is new, so no label appears
		// while the list is still filled.
		Assert.Null(GameObject.Find("MiniProfile/NewsLabel"));
		Program.Deliver("MiniProfile OpenNews");
		Assert.NotNull(GameObject.Find("News/Table/1_actuElement"));
	}

	[Fact]
	public void AFriendIsAddedThenDeletedOnTheServerThroughTheFriendsWindow()
	{
		CreateAccount("ida@example.com", "Ida");
		// The first account exists only so that there is a player to befriend. Clearing
		// PlayerPrefs and resetting the host lets a second player start from scratch, and loads is
		// zeroed again for that player's WaitForLoad.
		PlayerPrefs.DeleteAll();
		UnityHost.Reset();
		UnityHost.Init(System.IO.Path.Combine(Root, "Resources"), PlayerPrefsPath);
		loads = 0;
		GameData data = CreateAccount("jo@example.com", "Jo");
		Program.Deliver("FriendManager GenerateFriendList");
		UnityHost.RunFrame();
		// The = message sets the text field of the immediate mode friends window before Add reads
		// it; an unknown name gives the popup below.
		Program.Deliver("GUI = Nobody");
		Program.Deliver("GUI Add");
		Assert.Equal("unknown player", WaitFor<ValidationPopup>().message.text);

		Program.Deliver("GUI = Ida");
		Program.Deliver("GUI Add");
		// Up to 300 frames are allowed for the server round trip that adds the friend.
		Assert.True(UnityHost.RunUntil(() => data.datas.player.friends.Count == 1, 300));
		// The window's buttons for the new friend row come first, then the Add button.
		Assert.Equal(new[] { "Inviter à jouer!", "X", "Add" }, UnityHost.guiButtons);
		Program.Deliver("GUI X");
		Assert.True(UnityHost.RunUntil(() => data.datas.player.friends.Count == 0, 300));

		// After a restart the friend list is loaded again and still empty, so the deletion was
		// stored on the server.
		NextStart();
		WaitForLoad(2);
		Assert.Empty(GameData.GetInstance().datas.player.friends);
	}

	[Fact]
	public void TheLikeButtonOpensTheSocialPopupWhoseInvitationFacebookRefuses()
	{
		CreateAccount("kit@example.com", "Kit");
		string log = "";
		// Collects every log line, so the invite callback's result can be found in the text.
		Application.RegisterLogCallback((text, stack, type) => log += text + "\n");
		Program.Deliver("MiniProfile CallLike");
		WaitFor<SocialPopup>();
		Program.Deliver("SocialPopup(Clone) InviteFriends");
		Assert.True(UnityHost.RunUntil(() => log.Contains("InviteFriendsCallback result : {\"cancelled\":true}"), 60));

		// The popup is opened again because the earlier invitation left it. LikePage opens the
		// page URL, and the popup is gone after one frame.
		Program.Deliver("MiniProfile CallLike");
		UnityHost.RunFrame();
		Program.Deliver("SocialPopup(Clone) LikePage");
		Assert.Equal("https://m.facebook.com/ExampleGamePage", Application.lastOpenedURL);
		UnityHost.RunFrame();
		Assert.Null(Find<SocialPopup>());
	}

	[Fact]
	public void AGuestIsAskedForAnAccountInsteadOfTheSocialPopup()
	{
		Program.CreateMenuScene();
		WaitFor<ChoicePopup>().SendMessage("Guest");
		WaitForLoad(1);
		Program.Deliver("MiniProfile CallLike");
		// A guest gets the NoMoreGuest question and no social popup.
		Assert.Equal(Localization.instance.Get("NoMoreGuest"), WaitFor<YesNoPopup>().message.text);
		Assert.Null(Find<SocialPopup>());
	}

	[Fact]
	public void TheDebugToolsStepThroughTheirLayersAndForgetTheAccount()
	{
		CreateAccount("lee@example.com", "Lee");
		// next shows layer 2 and removes layer 1; prev brings layer 1 back.
		Program.Deliver("DebugList next");
		Assert.Equal("Layer 2", Label("DebugList/Layer2"));
		Assert.Null(GameObject.Find("DebugList/Layer1"));
		Program.Deliver("DebugList prev");
		Assert.NotNull(GameObject.Find("DebugList/Layer1"));

		// Deleting the account settings clears the stored email, so the next start shows the login
		// choice again.
		Program.Deliver("PlayerPrefsManager DeleteAccountSettings");
		NextStart();
		WaitFor<ChoicePopup>();
		Assert.Equal("", PlayerPrefs.GetString("email"));
	}

	[Fact]
	public void ASettingSavedIsFoundAgainOnTheNextStartAndAChangeLeftUnsavedIsNot()
	{
		CreateAccount("max@example.com", "Max");
		Program.Deliver("MainController ScreenSettingsFromMainMenu");
		Program.Deliver("SettingsMenu ShowMenuAudio");
		// Music volume, sound off, long tap time and the long press shoot mode are all changed
		// before a single Save.
		Program.Deliver("SettingsMenu OnVolumeMusicChange 0.4"); // as its slider sends it
		Program.Deliver("SettingsMenu DisableSound");
		Program.Deliver("SettingsMenu OnLongTapTimeChange 1");
		Program.Deliver("SettingsMenu SetShootModeLongPress");
		Program.Deliver("SettingsMenu Save");
		// The value 1 sent for the long tap time ends as a longTapTime of 0.5.
		Assert.Equal(0.5f, EasyTouch.instance.longTapTime);
		AGp_Bus music = AG_AudioEngineSingleton.GetInstance().getMixer().GetBus("music_menu_bus");
		Assert.Equal(0.4f, music.user_target_gain, 4);
		// Sound off is applied as a cut_gain of 0 on the music bus, kept apart from the user gain
		// of 0.4.
		Assert.Equal(0f, music.cut_gain);

		Program.Deliver("SettingsMenu EnableSound"); // changed, then left without Save
		Program.Deliver("SettingsMenu OnVolumeFxChange 0.2");
		Program.Deliver("MainController Etage_inferieur");
		// Leaving the floor without Save applies neither the EnableSound nor the effects volume of
		// 0.2: the cut stays and menu_bus keeps a gain of 1.
		Assert.Equal(0f, music.cut_gain);
		Assert.Equal(1f, AG_AudioEngineSingleton.GetInstance().getMixer().GetBus("menu_bus").user_target_gain);

		NextStart();
		WaitForLoad(2);
		music = AG_AudioEngineSingleton.GetInstance().getMixer().GetBus("music_menu_bus");
		Assert.Equal(0f, music.cut_gain);
		// After a restart the saved music gain and the sound cut are applied from stored settings,
		// before the settings floor is opened.
		Assert.Equal(0.4f, music.user_target_gain, 4);
		Program.Deliver("MainController ScreenSettingsFromMainMenu");
		Program.Deliver("SettingsMenu ShowMenuAudio");
		Assert.NotNull(GameObject.Find("Floor4_Settings/Panel/Audio/SoundOffOn"));
		Program.Deliver("SettingsMenu ShowMenuInputs");
		Assert.NotNull(GameObject.Find("Floor4_Settings/Panel/Inputs/LongPressOn"));
		// The effects slider shows 1 again, because the unsaved 0.2 was discarded.
		Assert.Equal(1f, GameObject.Find("SettingsMenu").GetComponent<SettingsMenu>().volumeFxSlider.value);
	}

	[Fact]
	public void ALanguageChosenInTheSettingsSwitchesTheFonts()
	{
		CreateAccount("ned@example.com", "Ned");
		Program.Deliver("MainController ScreenSettingsFromMainMenu");
		Program.Deliver("SettingsMenu ShowLanguageSelectionMenu");
		UnityHost.RunFrame();
		Program.Deliver("Russian OnClick");
		Assert.Equal("Russian", PlayerPrefs.GetString("Language")); // Resources/Russian.txt taken
		UIFont title = GameObject.Find("Fonts/Title").GetComponent<UIFont>();
		// Choosing Russian switches the shared title font's replacement to the Cyrillic one, and
		// choosing English switches it back to the Latin one.
		Assert.Equal("CyrillicTitle", title.replacement.name);
		// Only the chosen language shows its Button child.
		Assert.NotNull(GameObject.Find("Russian/Button"));
		Assert.Null(GameObject.Find("English/Button"));

		Program.Deliver("English OnClick");
		Assert.Equal("LatinTitle", title.replacement.name);
	}

	/// <summary>
	/// Reads the UILabel text at a hierarchy path. A missing object or a missing label throws
	/// NullReferenceException rather than returning null.
	/// </summary>
	static string Label(string path)
	{
		return GameObject.Find(path).GetComponent<UILabel>().text;
	}
}
