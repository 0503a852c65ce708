using UnityEngine;
using Xunit;

public class EngineTests : EngineTest
{
	[Fact]
	public void AutodestructDestroysItsObjectLifeTimeSecondsAfterStart()
	{
		GameObject shot = new GameObject("Shot");
		shot.AddComponent<Autodestruct>().lifeTime = 0.5f;

		// Twenty-five frames fall short of the half-second lifeTime and thirty-five pass it, so
		// the object is checked on both sides of its end.
		UnityHost.RunFrames(25);
		Assert.True(shot != null);
		Assert.NotNull(GameObject.Find("Shot"));

		UnityHost.RunFrames(10);
		// The reference is still held, so == here is the engine's destroyed-object comparison,
		// which the failed Find confirms.
		Assert.True(shot == null);
		Assert.Null(GameObject.Find("Shot"));
	}

	[Fact]
	public void BlinkingInvokesTurnTheObjectOffAndOnUntilItsDurationEnds()
	{
		GameObject label = new GameObject("Blinking");
		NGUI_Clignotement blink = label.AddComponent<NGUI_Clignotement>();
		blink.timed = true;
		blink.duration = 1f;
		blink.timeOn = 0.25f;
		blink.timeOff = 0.25f;
		blink.Activate();

		UnityHost.RunFrames(18);
		Assert.False(label.activeSelf);
		UnityHost.RunFrames(15);
		Assert.True(label.activeSelf);
		UnityHost.RunFrames(60);
		Assert.True(label.activeSelf);
		// Past its one-second duration the blinker leaves the object on, with no TurnOff still
		// queued.
		Assert.False(blink.IsInvoking("TurnOff"));
	}

	[Fact]
	public void GameDataOutlivesALevelLoadThatTakesTheMenuSceneAway()
	{
		GameData data = GameData.GetInstance();
		GameObject builder = new GameObject("PopupBuilder");
		builder.AddComponent<PopupBuilder>();

		Application.LoadLevel("Field_Woods");
		UnityHost.RunFrame();

		Assert.Equal("Field_Woods", Application.loadedLevelName);
		Assert.True(builder == null);
		Assert.True(data != null);
		Assert.Same(data, GameData.GetInstance());
	}

	[Fact]
	public void EachPopupCopyPointsAtItsOwnLabels()
	{
		GameObject builder = Program.CreatePopupBuilder();

		ValidationPopup first = PopupBuilder.GetInstance().CreateValidationPopup();
		first.Init("First", "One", null, null, null, null);
		ValidationPopup second = PopupBuilder.GetInstance().CreateValidationPopup();
		second.Init("Second", "Two", null, null, null, null);

		Assert.Equal("ValidationPopup(Clone)", first.name);
		Assert.Same(first.transform, first.title.transform.parent);
		Assert.Same(builder.transform, first.transform.parent);
		Assert.Equal("First", first.title.text);
		Assert.Equal("Two", second.message.text);
	}
}
