/*
 * Drives the menu scene's shop, paintball and bank screens by delivering lines through
 * Program.Deliver as the buttons would, then checking labels, popups and account data. Helpers
 * read labels by scene path, test whether an object is active, list grid names, open a brand and
 * confirm popups. Until waits on a condition with a frame limit. Tests start from a new account or
 * a guest, buy, confirm, wait, and in one case restart to read what the server saved.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The shop, paintball and bank floors of the menu scene, driven by the lines their buttons send.
public class ShopTests : ServerTest
{
	public ShopTests() : base(false) { }

	// Sent as the button would, then two frames for the coroutines that wait a frame.
	static void Send(string line)
	{
		Program.Deliver(line);
		UnityHost.RunFrames(2);
	}

	// Then two frames, for the Update that follows what changed.
	static void Until(System.Func<bool> condition)
	{
		// Fails the test if the condition stays false for 300 frames.
		Assert.True(UnityHost.RunUntil(condition, 300));
		UnityHost.RunFrames(2);
	}

	static string Text(string path)
	{
		return GameObject.Find(path).GetComponent<UILabel>().text;
	}

	static bool Shown(string path)
	{
		// GameObject.Find returns only active objects, so hidden and missing objects both read as
		// not shown.
		return GameObject.Find(path) != null;
	}

	static string[] Names(string grid)
	{
		// GetComponentsInChildren skips inactive children by default, so only visible labels are
		// listed, in hierarchy order.
		return GameObject.Find(grid).GetComponentsInChildren<UILabel>().Select(l => l.text).ToArray();
	}

	// From the main menu to the products of the brand with that order, first category shown.
	static void OpenBrand(string order)
	{
		// The order string is the brand tile's name in the brand grid; the two extra frames let
		// the category appear.
		Send("MainController ScreenShopFromMainMenu");
		Send(order + "/Tile/Logo OnClick");
		Until(() => Shown("Floor1_ShopInterior/Panel"));
		UnityHost.RunFrames(2);
	}

	static void Confirm()
	{
		WaitFor<YesNoPopup>().SendMessage("Validate");
	}

	GameData Guest()
	{
		// Loads the menu scene, takes the guest choice and waits for load 1.
		Program.CreateMenuScene();
		WaitFor<ChoicePopup>().SendMessage("Guest");
		WaitForLoad(1);
		return GameData.GetInstance();
	}

	[Fact]
	public void TheBrandGridComesFromTheCatalogueAndABrandShowsItsProductsByCategory()
	{
		Guest();
		Send("MainController ScreenShopFromMainMenu");
		Assert.Equal(2, GameObject.Find("Floor1_ShopIndex/Brands").GetComponentsInChildren<HC_ShopBrand>().Length);
		Send("2/Tile/Logo OnClick"); // Field Works
		Until(() => Shown("Floor1_ShopInterior/Panel"));
		Assert.Equal(new[] { "Volt Two", "Spark Pro" }, Names("Floor1_ShopInterior/Panel/Products/Grid"));
		Send("Tab_Jerseys OnClick");
		Assert.Equal(new[] { "Team Jersey" }, Names("Floor1_ShopInterior/Panel/Products/Grid"));
		// The brackets are NGUI colour tags around the category name.
		Assert.Equal("[959595]JERSEYS[-] TEAM JERSEY", Text("Floor1_ShopInterior/Panel/Product"));
		Assert.Equal("0.3", Text("Floor1_ShopInterior/Panel/Gauges/WeightValue"));
		Assert.False(Shown("Floor1_ShopInterior/Panel/Gauges/Accuracy"));
		// After 60 frames the price label has finished counting.
		UnityHost.RunFrames(60);
		Assert.Equal("250 <icone class=\"xfps\">", Text("Floor1_ShopInterior/Panel/Price"));
		Assert.InRange(GameObject.Find("ShopStage/EquipmentCamera").transform.position.z, -3.9f, -2f); // on its way to the chest
		Assert.NotEqual(Quaternion.identity, GameObject.Find("ShopStage/Avatar").transform.localRotation); // turning
		// Two colour tiles for the jersey.
		Assert.Equal(2, GameObject.Find("Floor1_ShopInterior/Panel/Colors").transform.childCount);
	}

	[Fact]
	public void EquipmentBoughtIsOwnedAtOnceThenAColourIsBoughtAndTheItemEquippedInItsSlot()
	{
		GameData data = CreateAccount("ivy@example.com", "Ivy");
		OpenBrand("2");
		Send("Tab_Jerseys OnClick");
		Send("Floor1_ShopInterior BuyButton");
		Confirm();
		Until(() => Shown("Floor1_ShopInterior/Panel/Buttons/EquipButton"));
		Assert.True(data.datas.GetEquipmentById(7).owned);
		// The new account's 500 XFPD less the 250 jersey leaves 250.
		Assert.Equal("250", Text("Topbar/XFPD"));

		Send("MajorColor#2 OnClick"); // the second colour, green: the price goes on from the jersey's
		// Read mid-count, the price sits between 250 and 275.
		Assert.InRange(int.Parse(Text("Floor1_ShopInterior/Panel/Price").Split(' ')[0]), 250, 275);
		UnityHost.RunFrames(60);
		Assert.Equal("275 <icone class=\"xfps\">", Text("Floor1_ShopInterior/Panel/Price"));
		Send("Floor1_ShopInterior BuyColorButton");
		Confirm();
		// The colour purchase takes the balance from 250 to 225.
		Until(() => Text("Topbar/XFPD") == "225");
		Assert.True(Shown("Floor1_ShopInterior/Panel/Buttons/EquipButton"));
		Assert.False(Shown("Floor1_ShopInterior/Panel/Colors/ColorPrefab(Clone)/locked")); // both colours owned

		Send("Floor1_ShopInterior EquipButton");
		Until(() => Shown("Floor1_ShopInterior/Panel/Buttons/EquippedButton"));
		// Colour id 5 is now current, and jersey 6 is no longer equipped.
		Assert.Equal(5, data.datas.GetEquipmentById(7).GetActualCurrentColor().equipmentColor.id);
		Assert.False(data.datas.GetEquipmentById(6).equiped);

		NextStart(); // the server kept it all
		WaitForLoad(2);
		SaveDataContainer saved = GameData.GetInstance().datas;
		Assert.Equal(225, saved.player.XFPD);
		// After the restart the jersey slot still holds item 7.
		Assert.Equal(7, saved.GetEquipedItemWithType(EquipmentData.EquipmentType.Jersey).id);
	}

	[Fact]
	public void ABuyTheAccountCantPayIsRefusedWithTheDataUnchanged()
	{
		GameData data = CreateAccount("jon@example.com", "Jon");
		OpenBrand("2");
		Send("EquipmentPrefab(Clone)#2 OnClick"); // Spark Pro, 1500 XFPD
		Send("Floor1_ShopInterior BuyButton");
		Assert.Equal(Localization.instance.Get("NotEnoughtXFPD"), WaitFor<ValidationPopup>().message.text);
		// A refused buy shows no confirmation popup.
		Assert.Null(Find<YesNoPopup>());
		WaitFor<ValidationPopup>().SendMessage("Validate");
		// Nothing changed: not owned, 10 Gold and 500 XFPD.
		Assert.False(data.datas.GetEquipmentById(3).owned);
		Assert.Equal(10, data.datas.player.Gold);
		Assert.Equal(500, data.datas.player.XFPD);
		Assert.True(Shown("Floor1_ShopInterior/Panel/Buttons/BuyButton"));
	}

	// Cargo Pant, delivered a minute after it is bought.
	GameData BuyADelayedItem(string pseudo)
	{
		GameData data = CreateAccount(pseudo + "@example.com", pseudo);
		OpenBrand("2");
		Send("Tab_Pants OnClick");
		Send("Floor1_ShopInterior BuyButton");
		Confirm();
		// A delayed item shows a delivery countdown instead of an equip button.
		Until(() => Shown("Floor1_ShopInterior/Panel/Buttons/DeliveryTimeButton"));
		return data;
	}

	[Fact]
	public void AnItemWithADeliveryDelayIsDeliveredByTheMenuCoroutine()
	{
		GameData data = BuyADelayedItem("kim");
		EquipmentData pant = data.datas.GetEquipmentById(9);
		Assert.False(pant.owned);
		Assert.StartsWith(Localization.instance.Get("WaitFor"), Text("Floor1_ShopInterior/Panel/Buttons/DeliveryTimeButton/Time"));

		// Moves the clock on by a minute; the menu coroutine then delivers and shows its popup.
		pant.remainingDeliveryTime -= 60; // a minute later
		YesNoPopup delivered = WaitFor<YesNoPopup>();
		Assert.Equal(string.Format(Localization.instance.Get("EquipmentDelivered"), "Cargo Pant"), delivered.message.text);
		Assert.True(pant.owned);
		Assert.True(Shown("Floor1_ShopInterior/Panel/Buttons/EquipButton"));
	}

	[Fact]
	public void TheQuickDeliveryPaidInGoldDeliversAtOnce()
	{
		GameData data = BuyADelayedItem("lea");
		Send("Floor1_ShopInterior QuickDelivery");
		// The confirmation names the item and a cost of 1 gold, so Gold falls from 10 to 9.
		Assert.Equal(string.Format(Localization.instance.Get("ConfirmQuickDelivery"), "Cargo Pant", "1"), WaitFor<YesNoPopup>().message.text);
		Confirm();
		Until(() => data.datas.GetEquipmentById(9).owned);
		Assert.Equal("9", Text("Topbar/Gold"));
		Assert.True(Shown("Floor1_ShopInterior/Panel/Buttons/EquipButton"));
	}

	[Fact]
	public void BallsAreBoughtByQuantityAndEquippedInTheBallsTab()
	{
		GameData data = CreateAccount("max@example.com", "Max");
		OpenBrand("1");
		Send("Tab_Balls OnClick");
		Assert.Equal(new[] { "Practice Balls", "Field Balls", "Tournament Balls" }, Names("Floor1_ShopInterior/Panel/Products/Grid"));
		Assert.True(Shown("Floor1_ShopInterior/Panel/BallsEquippedBuy"));

		Send("PaintballPrefab(Clone)#2 OnClick");
		// 2000 balls of the second kind cost 150, taking XFPD from 500 to 350 and making ball 2
		// current.
		Send("Floor1_ShopInterior SelectBallsQuantity2000");
		Assert.Equal("150 <xfps>", Text("Floor1_ShopInterior/Panel/BallsBuy/Price"));
		Assert.Equal("2000", Text("Floor1_ShopInterior/Panel/BallsBuy/Quantity"));
		Send("Floor1_ShopInterior BuyBallsButton");
		Confirm();
		Until(() => data.datas.player.CurrentBall.id == 2);
		Assert.Equal("350", Text("Topbar/XFPD"));
		Assert.Equal("2", Text("Topbar/Balls"));
		Assert.True(Shown("Floor1_ShopInterior/Panel/BallsEquippedBuy"));

		// Selecting an owned ball that is not current offers equip instead.
		Send("PaintballPrefab(Clone)#1 OnClick");
		Assert.True(Shown("Floor1_ShopInterior/Panel/BallsEquipBuy"));
		Send("Floor1_ShopInterior EquipButton");
		Until(() => data.datas.player.CurrentBall.id == 1);
		Assert.Equal("1", Text("Topbar/Balls"));
	}

	[Fact]
	public void PaintballUpgradesBuyTheBallAndTheRowsAreDrawnAgainstIt()
	{
		GameData data = CreateAccount("ned@example.com", "Ned");
		// UpgradeBalls makes ball 2 current before the bank is opened.
		Send("MainMenu UpgradeBalls");
		Until(() => data.datas.player.CurrentBall.id == 2);

		Send("Bank OpenPaintballs");
		Assert.Equal("5 <gold>", Text("Bank/Paintballs/03/Button/Gold"));
		// Row 03 costs 5 gold, so Gold falls from 10 to 5.
		Send("03 BuyPaintball");
		Confirm();
		Until(() => data.datas.player.CurrentBall.id == 3);
		Assert.Equal("5", Text("Topbar/Gold"));
		// Row 02 is marked lower, row 03 current, and its button no longer takes clicks.
		Assert.True(Shown("Bank/Paintballs/02/Button/Lower"));
		Assert.True(Shown("Bank/Paintballs/03/Button/Current"));
		Assert.False(GameObject.Find("Bank/Paintballs/03/Button").GetComponent<BoxCollider>().enabled);
	}

	[Fact]
	public void AGuestIsSentToTheNoMoreGuestPopupAtTheBankAndTheShopAndTheAccountMadeThereIsFollowed()
	{
		Guest();
		Send("Bank OpenAir");
		Assert.Equal(Localization.instance.Get("NoMoreGuest"), WaitFor<YesNoPopup>().message.text);
		// The guest popup replaces the air screen.
		Assert.False(Shown("Bank/Air"));
		WaitFor<YesNoPopup>().SendMessage("Cancel");

		OpenBrand("2");
		Send("Tab_Jerseys OnClick");
		Send("Floor1_ShopInterior BuyButton");
		Assert.Equal(Localization.instance.Get("NoMoreGuest"), WaitFor<YesNoPopup>().message.text);

		// Validating leads through the choice popup to the account form, filled field by field.
		WaitFor<YesNoPopup>().SendMessage("Validate");
		WaitFor<ChoicePopup>().SendMessage("Cancel");
		WaitFor<AccountPopup>();
		foreach (string[] field in new[] { new[] { "Email", "noa@example.com" }, new[] { "Login", "Noa" }, new[] { "Password", "secret1" }, new[] { "PasswordCheck", "secret1" } })
			Type(field[0], field[1]);
		Program.Deliver("AccountPopup(Clone) Validate");
		WaitForLoad(2);
		Send("MainMenu UpgradeBalls");
		Until(() => Text("Topbar/XFPD") == "350");
		Assert.Equal("2", Text("Topbar/Balls"));
		// The followed account sees three paintball rows.
		Assert.Equal(3, Object.FindObjectOfType<BankMenu>().paintballsTable.transform.childCount);
	}

	[Fact]
	public void AStorePackIsRefusedAsUnpaid()
	{
		GameData data = CreateAccount("oli@example.com", "Oli");
		Send("Bank OpenCash");
		Send("Gold20 DoBuy");
		// The store purchase fails and Gold stays 10 after 30 frames.
		Assert.Contains("failed", WaitFor<ValidationPopup>().message.text);
		UnityHost.RunFrames(30);
		Assert.Equal(10, data.datas.player.Gold);
	}

	[Fact]
	public void AirIsRefilledWhenTheTankIsNotFullAndRefusedWhenFull()
	{
		GameData data = CreateAccount("pam@example.com", "Pam");
		Send("Bank OpenAir");
		Send("RefillAir DoBuy");
		// A full tank is refused with the MaxAir message.
		Assert.Equal(Localization.instance.Get("MaxAir"), WaitFor<ValidationPopup>().message.text);
		WaitFor<ValidationPopup>().SendMessage("Validate");

		data.SendJoinGame(); // a game took one
		Until(() => Text("Topbar/Air") == "9");
		Send("RefillAir DoBuy");
		Confirm();
		Until(() => Text("Topbar/Air") == "10");
		// A refill takes Gold from 10 to 8.
		Assert.Equal("8", Text("Topbar/Gold"));

		data.SendJoinGame();
		Until(() => data.datas.player.AirActual == 9);
		PopupBuilder.GetInstance().CreateAirWarningPopup().Init("Air", "Not enough air"); // as the solo and multiplayer menus
		Send("AirWarningPopup(Clone) Refill");
		Confirm();
		Until(() => data.datas.player.AirActual == 10);
		// The popup's refill costs the same 2 gold: 8 down to 6.
		Assert.Equal(6, data.datas.player.Gold);
	}
}
