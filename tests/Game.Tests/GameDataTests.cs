using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Log in, load the data, buy and equip, through GameData against the web-service stand-in.
public abstract class ServerTest : EngineTest, IDisposable
{
	readonly Webservice server;
	/// <summary>
	/// Finished data loads in this test; each login or start that loads adds one.
	/// </summary>
	protected int loads;

	protected ServerTest(bool maintenance, string settings = "")
	{
		server = new Webservice(maintenance, settings);
		// The hook is static, so Dispose sets it back to null and a later test's loads never reach
		// this instance.
		GameData.OnEndLoadDatas = () => loads++;
	}

	public void Dispose()
	{
		GameData.OnEndLoadDatas = null;
		server.Dispose();
	}

	// The popup of exactly that type (ChoicePopup and LoginPopup are ValidationPopups too).
	protected static T WaitFor<T>() where T : Popup
	{
		T found = null;
		// Assigning inside the condition keeps the popup that ended the wait; after 600 host steps
		// the assert fails with the type's name.
		Assert.True(UnityHost.RunUntil(() => (found = Find<T>()) != null, 600), typeof(T).Name + " never came");
		return found;
	}

	protected static T Find<T>() where T : Popup
	{
		// Compares exact types, so a ChoicePopup or LoginPopup is never returned when a plain
		// ValidationPopup is asked for.
		return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(p => p.GetType() == typeof(T));
	}

	protected void WaitForLoad(int count)
	{
		// Needs loads to equal count exactly, so a test passes 2 to wait for its second start.
		Assert.True(UnityHost.RunUntil(() => loads == count, 600), "the data never loaded");
	}

	protected static void Type(string field, string text)
	{
		Program.Deliver(field + " OnInput " + text);
	}

	// The next start of the game: a new scene, the same PlayerPrefs file, the same server.
	protected static void NextStart()
	{
		UnityHost.Reset();
		// Uses the same PlayerPrefsPath as the constructor, so a saved email can log the player in
		// again.
		UnityHost.Init(System.IO.Path.Combine(Root, "Resources"), PlayerPrefsPath);
		Program.CreateMenuScene();
	}

	protected GameData CreateAccount(string mail, string pseudo)
	{
		Program.CreateMenuScene();
		// Cancel on the opening choice leads to the account form.
		WaitFor<ChoicePopup>().SendMessage("Cancel");
		WaitFor<AccountPopup>();
		Type("Email", mail);
		Type("Login", pseudo);
		Type("Password", "secret1");
		Type("PasswordCheck", "secret1");
		Program.Deliver("AccountPopup(Clone) Validate");
		// Expects this to be the test's first load, so an account must be made before any other
		// login in the test.
		WaitForLoad(1);
		return GameData.GetInstance();
	}
}

public class GameDataTests : ServerTest
{
	public GameDataTests() : base(false) { }

	[Fact]
	public void ANewDeviceAsGuestLoadsTheCatalogue()
	{
		Program.CreateMenuScene();
		WaitFor<ChoicePopup>().SendMessage("Guest");
		WaitForLoad(1);

		GameData data = GameData.GetInstance();
		Assert.True(data.IsGuest);
		Assert.StartsWith("Guest", data.datas.player.pseudo);
		Assert.Equal(3, data.datas.listBalls.Count);
		Assert.Equal(5, data.datas.listGameTypes.Count);
		Assert.Equal(500, data.datas.player.XFPD);
		Assert.Equal("guest_" + GameData.deviceIdentifier, PlayerPrefs.GetString("email"));
	}

	[Fact]
	public void ADeviceWithACommaDecimalSeparatorReadsTheServerVersionAndLoads()
	{
		System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
		// A German culture writes decimals with a comma, yet the version must still read as 1.14;
		// the finally block restores the culture even when an assert fails.
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
		try
		{
			Program.CreateMenuScene();
			WaitFor<ChoicePopup>().SendMessage("Guest");
			WaitForLoad(1);
			Assert.Equal(1.14f, GameData.GetInstance().datas.gameInfos.version);
		}
		finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
	}

	[Fact]
	public void AGuestIsChargedOnItsOwnAccountNotOnOneMadeBeforeOnTheDevice()
	{
		CreateAccount("gil@example.com", "Gil").BuyBalls(2); // Gil: 350 XFPD left
		WaitFor<ValidationPopup>();
		// Wiping the saved email keeps the next start from logging Gil back in.
		PlayerPrefs.DeleteAll();
		NextStart();
		WaitFor<ChoicePopup>().SendMessage("Guest");
		WaitForLoad(2);
		GameData.GetInstance().BuyBalls(2);
		WaitFor<ValidationPopup>();
		// The guest buys the same ball starting from its own 500, so a single 150 charge on the
		// guest account also ends at 350.
		Assert.Equal(350, GameData.GetInstance().datas.player.XFPD);

		NextStart(); // still a guest: no account logged in
		WaitFor<ChoicePopup>();
	}

	[Fact]
	public void TheMenuCoroutineGivesAirBackEveryTenMinutes()
	{
		Program.CreateMenuScene();
		WaitFor<ChoicePopup>().SendMessage("Guest");
		WaitForLoad(1);
		PlayerData player = GameData.GetInstance().datas.player;
		player.AirActual = 7;
		// Twenty-five minutes since the last update give two ten-minute refills, taking air from 7
		// to 9. They also move the update time forward by twenty minutes, to about five minutes
		// ago, so the next 120 frames add nothing.
		player.lastPlayerAirUpdate = DateTime.Now.AddMinutes(-25);

		GameData.GetInstance().StartMenuCoroutines();
		UnityHost.RunFrames(2);
		Assert.Equal(9, player.AirActual);
		UnityHost.RunFrames(120);
		Assert.Equal(9, player.AirActual);
		Assert.InRange(player.lastPlayerAirUpdate, DateTime.Now.AddMinutes(-6), DateTime.Now.AddMinutes(-4));
	}

	[Fact]
	public void ANewAccountLoadsTheCatalogueAndLogsInAgainOnTheNextStart()
	{
		GameData data = CreateAccount("ann@example.com", "Ann");
		Assert.False(data.IsGuest);
		Assert.Equal("Ann", data.datas.player.pseudo);
		Assert.Equal(5, data.datas.GetEquipedItems().Count);
		Assert.Equal("ann@example.com", PlayerPrefs.GetString("email"));

		NextStart();
		// No choice popup appears, because the saved email logs Ann in on its own.
		WaitForLoad(2);
		Assert.Null(Find<ChoicePopup>());
		Assert.Equal("Ann", GameData.GetInstance().datas.player.pseudo);
	}

	[Fact]
	public void ANameThatHoldsTheWordErrorIsNoErrorAnswer()
	{
		Assert.Equal("Terrorbird", CreateAccount("ted@example.com", "Terrorbird").datas.player.pseudo);
	}

	[Fact]
	public void AMailAlreadyUsedIsRefusedAndTheAccountPopupStaysOpen()
	{
		CreateAccount("fay@example.com", "Fay");
		PlayerPrefs.DeleteAll();
		NextStart();
		WaitFor<ChoicePopup>().SendMessage("Cancel");
		WaitFor<AccountPopup>();
		Type("Email", "fay@example.com");
		Type("Login", "Fay2");
		Type("Password", "secret1");
		Type("PasswordCheck", "secret1");
		Program.Deliver("AccountPopup(Clone) Validate");

		Assert.Equal("mail already used", WaitFor<ValidationPopup>().message.text);
		Assert.NotNull(Find<AccountPopup>());
		// The refused mail is not saved, and loads stays at one, the load from Fay's account.
		Assert.Equal("", PlayerPrefs.GetString("email"));
		Assert.Equal(1, loads);
	}

	[Fact]
	public void AFacebookLoginThatIsCancelledLeadsBackToTheChoice()
	{
		Program.CreateMenuScene();
		WaitFor<ChoicePopup>().SendMessage("Facebook");

		ValidationPopup refusal = WaitFor<ValidationPopup>();
		Assert.Equal(Localization.instance.Get("FacebookError"), refusal.message.text);
		refusal.SendMessage("Validate");
		WaitFor<ChoicePopup>();
		Assert.Equal(0, loads);
	}

	[Fact]
	public void AWrongPasswordIsRefusedAndLeadsBackToTheChoice()
	{
		CreateAccount("bob@example.com", "Bob");
		PlayerPrefs.DeleteAll();
		NextStart();
		// Validate on the choice opens the login form for an existing account.
		WaitFor<ChoicePopup>().SendMessage("Validate");
		WaitFor<LoginPopup>();
		Type("Email", "bob@example.com");
		Type("Password", "wrong12");
		Program.Deliver("LoginPopup(Clone) Validate");

		ValidationPopup refusal = WaitFor<ValidationPopup>();
		Assert.Equal(Localization.instance.Get("WrongPassword"), refusal.message.text);
		refusal.SendMessage("Validate");
		WaitFor<ChoicePopup>();
		Assert.Equal(1, loads);
	}

	[Fact]
	public void BuysAndEquipsChangeTheAccountOnTheServerAndInTheGame()
	{
		GameData data = CreateAccount("cid@example.com", "Cid");
		int successes = 0;
		// One counter serves all five success events, so each wait below needs the step before it
		// to have finished.
		data.OnBuyBallsSuccess += () => successes++;
		data.OnBuyEquipmentSuccess += id => successes++;
		data.OnBuyColorSuccess += (id, color) => successes++;
		data.OnEquipItemSuccess += (id, color) => successes++;
		data.OnEquipBallsSuccess += () => successes++;

		data.BuyBalls(2);
		Assert.True(UnityHost.RunUntil(() => successes == 1, 300));
		Assert.Equal(350, data.datas.player.XFPD);
		Assert.Equal(2, data.datas.player.CurrentBall.id);
		WaitFor<ValidationPopup>().SendMessage("Validate"); // the menu's upgrade list tells of it

		data.BuyEquipment(5);
		Assert.True(UnityHost.RunUntil(() => successes == 2, 300));
		Assert.True(data.datas.GetEquipmentById(5).owned);
		data.BuyColor(5, 3);
		Assert.True(UnityHost.RunUntil(() => successes == 3, 300));
		data.EquipItem(5, 4, 3);
		Assert.True(UnityHost.RunUntil(() => successes == 4, 300));
		data.EquipBalls(1);
		Assert.True(UnityHost.RunUntil(() => successes == 5, 300));
		data.SendJoinGame();
		// Joining a game spends one air, taking it from 10 to 9, and the refill brings it back to
		// 10.
		Assert.True(UnityHost.RunUntil(() => data.datas.player.AirActual == 9, 300));
		data.SendBuyFillInAir();
		Assert.True(UnityHost.RunUntil(() => data.datas.player.AirActual == 10, 300));
		Assert.Equal(8, data.datas.player.Gold);
		Assert.Equal(10, data.datas.player.XFPD);
		Assert.Null(Find<ValidationPopup>());

		NextStart(); // the server kept it all
		WaitForLoad(2);
		// Everything is reloaded from the server: the balances, current ball 1, and equipment 5
		// equipped in colour 3 with 4 no longer equipped.
		SaveDataContainer saved = GameData.GetInstance().datas;
		Assert.Equal(10, saved.player.XFPD);
		Assert.Equal(8, saved.player.Gold);
		Assert.Equal(1, saved.player.CurrentBall.id);
		Assert.Contains(saved.GetEquipedItems(), e => e.id == 5 && e.GetActualCurrentColor().equipmentColor.id == 3);
		Assert.DoesNotContain(saved.GetEquipedItems(), e => e.id == 4);
	}

	[Fact]
	public void ABuyThatCantBePaidReachesTheErrorPathAndChangesNothing()
	{
		GameData data = CreateAccount("dee@example.com", "Dee");
		bool bought = false;
		data.OnBuyEquipmentSuccess += id => bought = true;

		data.BuyEquipment(2);
		ValidationPopup refusal = WaitFor<ValidationPopup>();
		// The server's refusal text is shown as it is, and the balance and ownership stay as they
		// were.
		Assert.Equal("not enough money", refusal.message.text);
		Assert.False(bought);
		Assert.Equal(500, data.datas.player.XFPD);
		Assert.False(data.datas.GetEquipmentById(2).owned);
	}
}

public class MaintenanceTests : ServerTest
{
	public MaintenanceTests() : base(true) { }

	[Fact]
	public void AMaintenanceAnswerStopsTheLoad()
	{
		// With maintenance on, the start shows a notice titled Maintenance, and even 60 frames
		// later neither the choice nor the login popup appears.
		Program.CreateMenuScene();
		ValidationPopup notice = WaitFor<ValidationPopup>();
		UnityHost.RunFrames(60);
		Assert.Null(Find<ChoicePopup>());
		Assert.Equal(Localization.instance.Get("Maintenance"), notice.title.text);
		Assert.Null(Find<LoginPopup>());
	}
}
