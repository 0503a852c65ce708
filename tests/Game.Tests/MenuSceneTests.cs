/*
 * Drives the menu scene through Program.Deliver messages and the UnityHost frame loop, then checks
 * the scene graph by object name and the text that Program.Show renders. EnterAsGuest is the
 * shared start for most tests: it builds the scene, answers the login choice with Guest, waits for
 * the first data load and runs one frame. Tweened steps are given a fixed number of frames before
 * their asserts. Scene loads use RunUntil with a frame bound, and its result is asserted, so
 * reaching the bound fails the test. UpdateTests passes a gameVersion setting to its base so the
 * boot's version check acts before any login.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The menu scene as the host builds it: the intro, the floors, the quit popup, the boot's checks and the scene loading.
public class MenuSceneTests : ServerTest
{
	public MenuSceneTests() : base(false) { }

	/// <summary>
	/// Returns the GameData instance left by the first load, so a caller can later check with
	/// Assert.Same that the same instance outlives scene changes.
	/// </summary>
	GameData EnterAsGuest()
	{
		Program.CreateMenuScene();
		WaitFor<ChoicePopup>().SendMessage("Guest");
		// Blocks until the data load that follows the guest login has happened; the menu reads
		// that data when it fills its labels.
		WaitForLoad(1);
		UnityHost.RunFrame();
		return GameData.GetInstance();
	}

	/// <summary>
	/// GameObject.Find returns only active objects, so this is false for an object that is inactive
	/// or destroyed as well as for one never created.
	/// </summary>
	static bool Shown(string name) { return GameObject.Find(name) != null; }

	[Fact]
	public void TheIntroShowsUntilTheLoginThenTheMenuWithTheNameAndTheTopbar()
	{
		Program.CreateMenuScene();
		// Only waits for the login choice without answering it, so the splash is still up and
		// floor 0 is not built yet.
		WaitFor<ChoicePopup>();
		Assert.True(Shown("Splash"));
		Assert.False(Shown("Floor0"));

		ChoicePopup choice = Find<ChoicePopup>();
		choice.SendMessage("Guest");
		WaitForLoad(1);
		UnityHost.RunFrames(190); // the topbar slides in for 3 s

		// With null the whole scene is rendered. Each entry reads as an object name followed by
		// its quoted text, which is what the Contains checks below match.
		string screen = Program.Show(null);
		Assert.DoesNotContain("Splash", screen);
		Assert.Contains("AvatarName \"Logged as [f6a20b]Guest1\"", screen);
		Assert.Contains("Air \"10\"", screen);
		Assert.Contains("XFPD \"500\"", screen);
		Assert.Contains("Gold \"10\"", screen);
		Assert.Contains("Level \"LEVEL [ffa102]1\"", screen);
		Assert.True(MainMenu.GetInstance().isVisible);
		// A relative y offset of 0 to three decimals means both slide-in tweens have reached their
		// resting place rather than stopping part way.
		Assert.Equal(0f, GameObject.Find("Background").GetComponent<UIAnchor>().relativeOffset.y, 3);
		Assert.Equal(0f, GameObject.Find("Topbar").GetComponent<UIAnchor>().relativeOffset.y, 3);
		// the carousel: the second button active, the solo one locked below level 3
		Assert.True(Shown("Buttons/Multi/Active"));
		Assert.False(Shown("Buttons/Solo/Active"));
		// The locked icon follows from the new guest's level of 1, which is under the solo level.
		Assert.Equal("ui_ico_locked_XL", GameObject.Find("Icon").GetComponent<UITexture>().mainTexture.name);
	}

	[Fact]
	public void EachFloorGoesUpAndBackDown()
	{
		// A registered account rather than a guest, because the solo floor is refused to a guest,
		// as AGuestIsKeptFromSoloOnTheMainFloor shows.
		CreateAccount("flo@example.com", "Flo");
		UnityHost.RunFrame();
		// Each pair holds the suffix of the MainController message that goes up, then the name of
		// the floor object that should appear.
		foreach (string[] floor in new[] { new[] { "Shop", "Floor1_ShopIndex" }, new[] { "Multi", "Floor2_MultiIndex" }, new[] { "Solo", "Floor3_SoloIndex" }, new[] { "Settings", "Floor4_Settings" } })
		{
			Program.Deliver("MainController Screen" + floor[0] + "FromMainMenu");
			if (floor[0] == "Multi")
				Program.Deliver("EU OnClick"); // a region first: the back button waits for it
			// 130 frames let the upward transition finish before the floor is checked; the way
			// back down is given 60.
			UnityHost.RunFrames(130);
			Assert.True(Shown(floor[1]), floor[1]);
			Assert.False(Shown("Floor0"), floor[1]);

			Program.Deliver("Back OnClick");
			UnityHost.RunFrames(60);
			Assert.False(Shown(floor[1]), floor[1]);
			Assert.True(Shown("Floor0"));
			// The back button exists only on the upper floors, so it must be gone again after
			// every return.
			Assert.False(Shown("Back"));
			Assert.True(MainMenu.GetInstance().isVisible);
		}
		// the floors' tweens ended: the solo panels faded in, the multiplayer followers are gone
		Assert.Equal(1f, GameObject.Find("MainController").GetComponent<MainController>().etages_3[1].GetComponent<AnimationControllerSoloIndex>().Panel1.alpha);
		// After every floor has been visited and left, only hackonupdateparams components whose
		// redirectTarget is Brands may remain.
		Assert.Empty(Object.FindObjectsOfType<hackonupdateparams>().Where(f => f.redirectTarget.name != "Brands"));
	}

	[Fact]
	public void AGuestIsKeptFromSoloOnTheMainFloor()
	{
		EnterAsGuest();
		Program.Deliver("MainController ScreenSoloFromMainMenu");
		UnityHost.RunFrame();

		// The refusal is shown as a yes/no popup holding the localized NoMoreGuest text, and the
		// menu stays on floor 0.
		Assert.Equal(Localization.instance.Get("NoMoreGuest"), Find<YesNoPopup>().message.text);
		Assert.True(Shown("Floor0"));
		Assert.False(Shown("Floor3_SoloIndex"));
	}

	[Fact]
	public void EscapeAsksBeforeQuittingNoKeepsTheGameYesQuits()
	{
		EnterAsGuest();
		Program.Deliver("Key Escape");
		UnityHost.RunFrame();
		YesNoPopup quit = Find<YesNoPopup>();
		Assert.Equal(Localization.instance.Get("Quit"), quit.title.text);

		// Cancel must close the popup and leave quitRequested false. The second Escape then opens
		// a new popup, and its Validate sets the flag at once, with no extra frame run.
		quit.SendMessage("Cancel");
		UnityHost.RunFrame();
		Assert.Null(Find<YesNoPopup>());
		Assert.False(UnityHost.quitRequested);

		Program.Deliver("Key Escape");
		UnityHost.RunFrame();
		Find<YesNoPopup>().SendMessage("Validate");
		Assert.True(UnityHost.quitRequested);
	}

	[Fact]
	public void EscapeOnAnUpperFloorOpensNoQuitPopup()
	{
		EnterAsGuest();
		// The shop message and the Escape arrive in the same frame. The Escape is still ignored
		// once the floor has changed, so quitting is offered only from floor 0.
		Program.Deliver("MainController ScreenShopFromMainMenu");
		Program.Deliver("Key Escape");
		UnityHost.RunFrames(2);
		Assert.Null(Find<YesNoPopup>());
	}

	[Fact]
	public void ABackOnTheMainFloorLeavesTheMenuWorking()
	{
		EnterAsGuest();
		// A move down while already on floor 0 must not leave the controller stuck; the following
		// move up must still reach the shop floor.
		Program.Deliver("MainController Etage_inferieur");
		Program.Deliver("MainController ScreenShopFromMainMenu");
		UnityHost.RunFrames(130);
		Assert.True(Shown("Floor1_ShopIndex"));
	}

	[Fact]
	public void TheControlsHelpOpensOverTheMenuAndTheBackButtonClosesIt()
	{
		EnterAsGuest();
		Program.Deliver("HelpControl ShowTutoSlider");
		// The help slider shows without a frame being run, and it hides floor 0 while it is open.
		Assert.True(Shown("Tips_1(Clone)"));
		Assert.False(Shown("Floor0"));

		Program.Deliver("Back OnClick");
		Assert.False(Shown("Slider"));
		Assert.False(Shown("Back"));
		Assert.True(Shown("Floor0"));
	}

	[Fact]
	public void TheTeamContractOverlayFadesInAndItsDismissalStepsBackAFloor()
	{
		EnterAsGuest();
		Program.Deliver("MainController ScreenMultiFromMainMenu");
		// The overlay is switched on over the multiplayer floor. 70 frames let the fade reach an
		// alpha of 1.
		Program.Deliver("MainController ScreenContractedByTeamOn");
		UnityHost.RunFrames(70);
		Assert.True(Shown("ScreenContracted"));
		Assert.Equal(1f, GameObject.Find("ScreenContracted").GetComponent<UIPanel>().alpha);

		Program.Deliver("MainController ScreenContractedByTeamOff");
		UnityHost.RunFrames(70);
		Assert.False(Shown("ScreenContracted"));
		// Switching the overlay off also leaves the multiplayer floor, so the menu ends on floor 0
		// and not on the floor the overlay covered.
		Assert.False(Shown("Floor2_MultiIndex"));
		Assert.True(Shown("Floor0"));
	}

	[Fact]
	public void ABundleListedInTheCatalogueIsDownloadedFromTheServerBeforeTheLogin()
	{
		Program.CreateMenuScene();
		WaitFor<ChoicePopup>();

		// The bundle is already present once the login choice appears. Its URL is the
		// WEBSERVICE_URL environment value plus bundles/menu, and it is checked through the debug
		// log.
		Assert.NotNull(AssetBundleDownloader.GetBundle("menu"));
		string url = System.Environment.GetEnvironmentVariable("WEBSERVICE_URL") + "bundles/menu";
		Assert.Contains(Debug.logLines, l => l.Contains("URL: " + url));
	}

	[Fact]
	public void LoadMapGoesThroughTheWaitingSceneToItsTargetAndBackToTheMenuWithoutANewLogin()
	{
		GameData data = EnterAsGuest();
		// The fields are the target scene, a mode, an int and a string parameter. The asserts
		// below find Competition as the CompetitionMode panel, and 3 and abc through the Loader.
		Program.Deliver("LoadMap Practice Competition 3 abc");
		// The waiting scene SceneLoader comes first; the target scene is awaited after it.
		Assert.True(UnityHost.RunUntil(() => Application.loadedLevelName == "SceneLoader", 60));
		UnityHost.RunFrame();
		Assert.Equal(1f, GameObject.Find("CompetitionMode").GetComponent<UIPanel>().alpha);
		Assert.False(Shown("ReturnToMenu"));

		Assert.True(UnityHost.RunUntil(() => Application.loadedLevelName == "Practice", 60));
		UnityHost.RunFrame();
		Loader loader = Loader.GetInstance();
		Assert.True(loader.IsLoadingDone());
		Assert.Equal(3, loader.GetIntParameter());
		Assert.Equal("abc", loader.GetStringParameter());
		// The GameData object survives both scene loads unchanged.
		Assert.Same(data, GameData.GetInstance());
		Assert.False(Shown("Topbar"));

		Program.Deliver("LoadMap MainMenu Menu 0 - true"); // as GUI_Manager.QuitGame after a game
		Assert.True(UnityHost.RunUntil(() => Application.loadedLevelName == "MainMenu" && Shown("Floor0"), 120));
		// The return to the menu loads the data a second time, yet only one Connect line appears
		// in the log and no login choice is shown, so the session is reused.
		Assert.Equal(2, loads);
		Assert.Single(Debug.logLines, l => l.Contains("GameData - Connect"));
		Assert.Null(Find<ChoicePopup>());
		Assert.Contains("XFPD \"500\"", Program.Show("Topbar"));
		Assert.Contains("Logged as [f6a20b]Guest1", Program.Show("AvatarName"));
	}
}

public class UpdateTests : ServerTest
{
	/// <summary>
	/// The gameVersion argument gives the boot the version it compares with the server's; this test
	/// expects the server's version to be the newer one.
	/// </summary>
	public UpdateTests() : base(false, "gameVersion=1.15") { }

	[Fact]
	public void ANewerVersionOnTheServerAsksForTheUpdateAndStopsTheLogin()
	{
		Program.CreateMenuScene();
		ValidationPopup update = WaitFor<ValidationPopup>();
		Assert.Equal(Localization.instance.Get("Update"), update.title.text);
		// 30 frames pass with the update popup open, and no login choice may appear behind it.
		UnityHost.RunFrames(30);
		Assert.Null(Find<ChoicePopup>());

		update.SendMessage("Validate");
		// Validate both opens the store URL from GlobalStaticParameters and asks the host to quit.
		Assert.Equal(GlobalStaticParameters.GameStoreURL, Application.lastOpenedURL);
		Assert.True(UnityHost.quitRequested);
	}
}
