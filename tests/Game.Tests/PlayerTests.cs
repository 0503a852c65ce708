using System.Linq;
using UnityEngine;
using Xunit;

// The player in a level: a guest's data loaded, the player instantiated by SoloPlayerManager on a floor, input through the engine
// stand-in's Input setters and EasyTouch's fingers.
public class PlayerTests : ServerTest
{
	XFP_Player player;
	SoloPlayerManager solo;

	public PlayerTests() : base(false) { }

	void Spawn(RuntimePlatform platform = RuntimePlatform.WindowsPlayer)
	{
		Application.platform = platform;
		Program.CreateMenuScene();
		WaitFor<ChoicePopup>().SendMessage("Guest");
		WaitForLoad(1);
		Application.LoadLevel("Level");
		UnityHost.RunFrame();
		Block("Floor", new Vector3(0, -0.5f, 0), new Vector3(100, 1, 100), "Default");
		solo = new GameObject("SoloPlayerManager").AddComponent<SoloPlayerManager>();
		player = solo._player;
		UnityHost.RunFrames(20);
		solo.ActivePlayer();
		UnityHost.RunFrame();
	}

	static GameObject Block(string name, Vector3 position, Vector3 size, string layer)
	{
		GameObject go = new GameObject(name);
		go.transform.position = position;
		go.layer = LayerMask.NameToLayer(layer);
		go.AddComponent<BoxCollider>().size = size;
		return go;
	}

	[Fact]
	public void TheKeyboardMovesTheMotorAndTurnsTheView()
	{
		Spawn();
		Input.SetAxis("Deplacement_Y", 1);
		UnityHost.RunFrames(120);
		Assert.InRange(player.transform.position.z, 2f, 5f);
		Assert.InRange(player.transform.position.y, -0.01f, 0.01f);

		Input.SetAxis("Deplacement_Y", 0);
		Input.SetAxis("Rotation_X", 5);
		UnityHost.RunFrames(30);
		Assert.InRange(player.transform.eulerAngles.y, 10f, 180f);
	}
}
