using UnityEngine;
using Xunit;

public class EngineTests : EngineTest
{
	[Fact]
	public void AutodestructDestroysItsObjectLifeTimeSecondsAfterStart()
	{
		GameObject shot = new GameObject("Shot");
		shot.AddComponent<Autodestruct>().lifeTime = 0.5f;

		UnityHost.RunFrames(25);
		Assert.True(shot != null);
		Assert.NotNull(GameObject.Find("Shot"));

		UnityHost.RunFrames(10);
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
		Assert.False(blink.IsInvoking("TurnOff"));
	}
}
