using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The menu's popups, as their callers open them.
public class PopupTests : EngineTest
{
	public PopupTests()
	{
		Program.CreatePopupBuilder();
	}

	[Fact]
	public void EachPopupThatPopupBuilderCreatesComesFromItsPrefab()
	{
		foreach (MethodInfo create in typeof(PopupBuilder).GetMethods().Where(m => m.Name.StartsWith("Create") && m.GetParameters().Length == 0))
			Assert.IsAssignableFrom(create.ReturnType, create.Invoke(PopupBuilder.GetInstance(), null));
		Assert.IsType<SocialPopup>(PopupBuilder.GetInstance().CreateSocialPopup());
	}

	[Fact]
	public void AYesNoPopupGivenSixArgumentsRunsOnlyTheHandlerOfTheButtonPressed()
	{
		string ran = "";
		Popup.ObjectDelegate yes = p => ran += "yes ", no = p => ran += "no ";
		PopupBuilder.GetInstance().CreateYesNoPopup().Init("Quit", "Really?", yes, null, no, null); // as MainMenu's quit popup
		Program.Deliver("YesNoPopup(Clone) Validate");
		Assert.Equal("yes ", ran);

		PopupBuilder.GetInstance().CreateBuyPromoPopup().Init("Promotion", "Buy it?", yes, null, no, null); // as PromoManager
		UnityHost.RunFrame();
		Program.Deliver("BuyPromoPopup(Clone) Cancel");
		Assert.Equal("yes no ", ran);
	}

	[Fact]
	public void TheSoloObjectivesPopupTakesTheFiveArgumentsOfTheGameModes()
	{
		bool valid = false;
		ObjectifsPopup popup = PopupBuilder.GetInstance().CreateObjectifsSoloPopup();
		popup.Init("Shoot", "One", "Two", "Three", p => valid = true); // as Mode_Shoot.ShowRules
		Assert.Equal("One Two Three", popup.message.text + " " + popup.message2.text + " " + popup.message3.text);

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
		WaitFor<ChoicePopup>().SendMessage("Cancel");
		WaitFor<AccountPopup>();
		UnityHost.RunFrame();
		Program.Deliver("PaintballerYes OnClick");
		Assert.True(AccountPopup.responseCB);
		Assert.Equal("ui_radio_off", GameObject.Find("PaintballerNo").GetComponent<UISprite>().spriteName);
		Type("Email", "eve.example.com");
		Type("Login", "Eve");
		Type("Password", "secret1");
		Type("PasswordCheck", "secret1");
		Program.Deliver("AccountPopup(Clone) Validate");

		Assert.Equal(Localization.instance.Get("EmailError"), WaitFor<ValidationPopup>().message.text);
		Assert.NotNull(Find<AccountPopup>());
		UnityHost.RunFrames(30);
		Assert.Equal(0, loads);
	}

	[Fact]
	public void XpEarnedInAGameRaisesTheLevelShowsEachRewardInTurnAndReachesTheServer()
	{
		GameData data = CreateAccount("gil@example.com", "Gil");
		GameObject rewards = new GameObject("Rewards");
		new GameObject("Scores").transform.parent = rewards.transform;
		PlayerLevel level = rewards.AddComponent<PlayerLevel>();

		level.updateXp(450); // as IG_EndGameRewards_* at the end of a game
		Assert.Equal(5, data.datas.player.level);
		PopUpRewardSetAttributes[] panels = rewards.GetComponentsInChildren<PopUpRewardSetAttributes>(true);
		Assert.Equal(new[] { "Level up", "Solo unlocked", "Buzzer unlocked" }, panels.Select(p => p.line1.text));
		Assert.Equal(new[] { true, false, false }, panels.Select(p => p.gameObject.activeSelf));
		Assert.False(GameObject.Find("Scores") != null);

		panels[0].HidePanel();
		Assert.True(panels[1].gameObject.activeSelf);
		panels[1].HidePanel();
		panels[2].HidePanel();
		UnityHost.RunFrame();
		Assert.NotNull(GameObject.Find("Scores"));

		UnityHost.RunFrames(60);
		NextStart();
		WaitForLoad(2);
		Assert.Equal(5, GameData.GetInstance().datas.player.level);
	}
}
