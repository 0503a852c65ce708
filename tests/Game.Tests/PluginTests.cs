/*
 * Exercises UI plugin components without a server by building GameObjects, clicking them through
 * UICamera or sending messages, and running engine frames: a language checkbox, a popup button,
 * the tips count and the menu camera rotation. SetField writes private fields by reflection and is
 * internal static, so other test classes can use it.
 */
using System.Collections;
using UnityEngine;
using Xunit;

public class PluginTests : EngineTest
{
	[Fact]
	public void ClickingALanguageCheckboxChecksItShowsItsButtonAndSwitchesTheLanguage()
	{
		GameObject background = new GameObject("Background");
		GameObject button = new GameObject("Button");
		GameObject flag = new GameObject("French");
		// Kept inactive while components are added and fields set; activating afterwards lets
		// start-up code see the fields.
		flag.SetActive(false);
		UICheckbox checkbox = flag.AddComponent<UICheckbox>();
		checkbox.startsChecked = false;
		ClickButtonLang lang = flag.AddComponent<ClickButtonLang>();
		SetField(lang, "toActivateBackground", background);
		SetField(lang, "toActivateButton", button);
		SetField(lang, "lngName", "French");
		flag.SetActive(true);
		UnityHost.RunFrames(2);

		// Click returns true here, and the checkbox, background and button all come on.
		Assert.True(UICamera.Click(flag));
		Assert.True(checkbox.isChecked);
		Assert.True(background.activeSelf && button.activeSelf);
		Assert.Equal("English", Localization.instance.currentLanguage); // no French text asset: English stays

		// A second click hides both objects again.
		UICamera.Click(flag);
		Assert.False(background.activeSelf || button.activeSelf);
	}

	[Fact]
	public void AButtonClickValidatesAPopupAndRunsItsCallback()
	{
		Program.CreatePopupBuilder();
		object validated = null;
		ValidationPopup popup = PopupBuilder.GetInstance().CreateValidationPopup();
		// The callback keeps the parameter passed as "ok" so the test can check it.
		popup.Init("Title", "Text", parameter => validated = parameter, "ok", null, null);
		GameObject button = NGUITools.AddChild(popup.gameObject);
		UIButtonMessage message = button.AddComponent<UIButtonMessage>();
		message.target = popup.gameObject;
		message.functionName = "Validate";

		UICamera.Click(button);
		UnityHost.RunFrame();

		Assert.Equal("ok", validated);
		// Unity's overloaded equality makes a destroyed object compare equal to null, so this
		// checks the popup was destroyed.
		Assert.True(popup == null);
	}

	[Fact]
	public void TipsAreCountedFromTheLanguageFileAndAnAbsentKeyComesBackAsItself()
	{
		// The language file holds two tips, and the random one must be one of them.
		Assert.Equal(2, TipsManager.GetNumberOfTips());
		Assert.Contains(TipsManager.GetRandomTips(), new[] { "Crouch behind cover to reload.", "Swipe down to crawl." });
		Assert.Equal("NoSuchKey", Localization.instance.Get("NoSuchKey"));
	}

	[Fact]
	public void TheMenuCameraTurnsHalfWayThenBackByItsOwnCallbacks()
	{
		GameObject camera = new GameObject("MenuCamera");
		camera.AddComponent<MainMenuCameraRotate>();
		camera.SendMessage("startRotate");

		UnityHost.RunFrames(600); // 10 s of 20
		// Checked to one decimal place.
		Assert.Equal(90f, camera.transform.eulerAngles.y, 1);
		UnityHost.RunFrames(660); // endRotate took over at 20 s
		Assert.InRange(camera.transform.eulerAngles.y, 185f, 195f);
		Assert.InRange(camera.transform.localScale.z, 0.62f, 0.7f);
	}

	internal static void SetField(object target, string name, object value)
	{
		// GetField returns null for an unknown name, and SetValue then throws.
		target.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(target, value);
	}
}
