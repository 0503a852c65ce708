/*
 * Drives a player spawned in the test level by setting input buttons, axes and touches, advancing
 * the engine with UnityHost frames, then checking its transform, posture, ammunition, balls,
 * equipment, pause lock, touch HUD and network serialization. Each test starts with Spawn, which
 * picks the platform, creates an account, sends any level load to the test scene, activates the
 * solo player and caches it with its BallsManager and FPS_Shooter in fields the tests share. Frame
 * counts are read as sixtieths of a second, as Shoot converts them. Private members are reached
 * through reflection helpers.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The player in a level: a new account's data loaded, then the test level (PlayerLevel.txt: a floor, a wall ahead, a target on the left)
// whose SoloPlayerManager instantiates the player; input through the engine stand-in's Input setters and EasyTouch's fingers.
public class PlayerTests : ServerTest
{
	/// <summary>
	/// Set by Spawn, so every test must call Spawn before using these three fields.
	/// </summary>
	XFP_Player player;
	BallsManager balls;
	FPS_Shooter shooter;

	public PlayerTests() : base(false) { }

	/// <summary>
	/// The platform is set before the level loads; the tests find keyboard mode after the default
	/// and touch mode after Android.
	/// </summary>
	void Spawn(RuntimePlatform platform = RuntimePlatform.WindowsPlayer)
	{
		Application.platform = platform;
		CreateAccount("pat@example.com", "Pat");
		// Every level name and index loads the same scene file, so the LoadLevel call below only
		// starts the load.
		UnityHost.levelLoader = (name, index) => UnityHost.BuildScene(Path.Combine(Root, "tests", "Game.Tests", "PlayerLevel.txt"));
		Application.LoadLevel("PlayerLevel");
		UnityHost.RunFrames(40);
		SoloPlayerManager solo = Object.FindObjectOfType<SoloPlayerManager>();
		solo.ActivePlayerView(); // as the solo modes start
		solo.ActivePlayer();
		// Read after ActivePlayer, the call that creates the player.
		player = solo._player;
		balls = player.GetComponent<BallsManager>();
		shooter = player.GetComponent<FPS_Shooter>();
		UnityHost.RunFrame();
	}

	/// <summary>
	/// Seconds become whole frames at 60 a second, truncated: 0.2 gives 12 frames and 0.8 gives 48.
	/// The 30 frames after release let the shots finish.
	/// </summary>
	void Shoot(float seconds)
	{
		Input.SetButton("Fire1", true);
		UnityHost.RunFrames((int)(seconds * 60));
		Input.SetButton("Fire1", false);
		UnityHost.RunFrames(30);
	}

	[Fact]
	public void TheKeyboardMovesTheMotorAndTurnsTheView()
	{
		Spawn();
		Assert.Equal(Input_Manager.InputMode.Keyboard, Input_Manager.GetInstance().CurrentMode);
		Input.SetAxis("Deplacement_Y", 1);
		UnityHost.RunFrames(120);
		// Axis held at 1 for 120 frames (two seconds) must carry the player 2 to 8 units forward
		// on z while it stays on the floor.
		Assert.InRange(player.transform.position.z, 2f, 8f);
		Assert.InRange(player.transform.position.y, -0.01f, 0.01f);

		Input.SetAxis("Deplacement_Y", 0);
		// With no forward input, a Rotation_X of 5 for 30 frames must turn the yaw to between 10
		// and 180 degrees.
		Input.SetAxis("Rotation_X", 5);
		UnityHost.RunFrames(30);
		Assert.InRange(player.transform.eulerAngles.y, 10f, 180f);
	}

	[Fact]
	public void CrouchAndStandChangeThePostureTheColliderAndTheMotorsState()
	{
		Spawn();
		// Held two frames and then released; one press is enough for the posture change.
		Input.SetButton("Crouch", true);
		UnityHost.RunFrames(2);
		Input.SetButton("Crouch", false);
		Assert.Equal(XFP_Player.Postures.Crouch, player.currentPosture.posture);
		Assert.Equal(1.2f, player.GetComponent<CapsuleCollider>().height);
		Assert.Equal("Crouch", player.GetComponent<FPS_Motor>().GetCurrentMoveState().name);

		Input.SetButton("Stand", true);
		UnityHost.RunFrames(2);
		Assert.Equal(XFP_Player.Postures.Crouch, player.currentPosture.posture); // half a second between two changes
		// After the 30 further frames the half-second wait is over and the held Stand applies.
		UnityHost.RunFrames(30);
		Assert.Equal(XFP_Player.Postures.Walk, player.currentPosture.posture);
	}

	[Fact]
	public void AShotLeavesThePoolWithTheMarkersStatsFliesAndSplatsOnTheWallTrimmedToMaxImpacts()
	{
		Spawn();
		EquipmentManager equipment = player.GetComponent<EquipmentManager>();
		Assert.Equal(3f, shooter.fireRate); // the Pump Classic a new account holds
		Assert.Equal(20, shooter.maxCapacity);
		Assert.Equal(20, shooter.actualCapacity);
		Assert.Equal(0.3f, equipment.Range, 3);
		// Capped at two so that the three shots below leave exactly two splats.
		ImpactManager.GetInstance().maxImpacts = 2;

		Input.SetButton("Fire1", true);
		UnityHost.RunFrames(2);
		// Single throws unless exactly one ball is out after the first two frames.
		BallImpact ball = Object.FindObjectsOfType<BallImpact>().Single();
		// The expected start speed is 50 times 1.3, which is 65.
		Assert.Equal(50f * 1.3f, ball.startSpeed, 3);
		Assert.InRange(ball.transform.position.z, 0.5f, 5f);
		// 2 plus 46 frames makes 48 held frames, 0.8 s; at a fire rate of 3 that gives three
		// shots, so 20 drops to 17.
		UnityHost.RunFrames(46);
		Input.SetButton("Fire1", false);
		UnityHost.RunFrames(30);

		Assert.Equal(17, shooter.actualCapacity);
		Assert.Equal(3, shooter.QuantityBallsShoot);
		GameObject[] splats = Object.FindObjectsOfType<MeshFilter>().Select(m => m.gameObject).Where(g => g.name == "Splat(Clone)").ToArray();
		Assert.Equal(2, splats.Length);
		// All splats must sit on the wall, 19.4 to 19.6 along z.
		Assert.All(splats, s => Assert.InRange(s.transform.position.z, 19.4f, 19.6f));
		Assert.False(ball.gameObject.activeSelf); // back in the pool
	}

	[Fact]
	public void AShotOnATargetHitsIt()
	{
		Spawn();
		StaticTarget target = Object.FindObjectOfType<StaticTarget>();
		target.Activate();
		// A yaw of -90 faces the target on the left; the 30 frames let the view settle before
		// shooting.
		player._View.SetRotation(new Vector3(0, -90, 0));
		UnityHost.RunFrames(30);

		Shoot(0.2f);
		Assert.True(target.IsAlreadyHit());
		// A hit on the target leaves no splat.
		Assert.Empty(Object.FindObjectsOfType<MeshFilter>().Where(m => m.name == "Splat(Clone)"));
	}

	// The game mode of a match, as FPS_Hit asks it.
	class Rules : GM_Base
	{
		/// <summary>
		/// What CanPlayerBeHit returns; the test flips it between shots.
		/// </summary>
		public bool open = true;
		/// <summary>
		/// Counts OnPlayerHit calls.
		/// </summary>
		public int hits;
		public override bool CanPlayerBeHit(GameObject playerHit, GameObject shooter) { return open; }
		public override void OnPlayerHit(int playerHitID, int shooterID) { hits++; }
	}

	[Fact]
	public void AShotOnAnotherPlayerIsAHitWhenTheGameModeLetsIt()
	{
		Spawn();
		Rules rules = new GameObject("Rules").AddComponent<Rules>();
		// The bot is placed five units straight ahead of the spawned player.
		GameObject other = (GameObject)Object.Instantiate(Resources.Load("MainCharacterBot"), new Vector3(0, 0, 5), Quaternion.identity);
		// Owned by the local player's ID.
		other.GetComponent<PhotonView>().ownerId = PhotonNetwork.player.ID;
		PhotonNetwork.CreateRoom("Match", true, true, 2); // offline, as the solo levels play
		UnityHost.RunFrames(2);

		rules.open = false;
		Shoot(0.2f);
		Assert.Equal(0, rules.hits);
		// Extra frames between the two shots.
		UnityHost.RunFrames(30);
		rules.open = true;
		Shoot(0.2f);
		// Only the shot taken while open counts.
		Assert.Equal(1, rules.hits);
	}

	[Fact]
	public void AReloadTakesTimeAndMovesBallsFromThePodsIntoTheMarker()
	{
		Spawn();
		Assert.Equal(330, balls.TotalUsableBalls); // 200 + 150 in the pods, 20 in the marker
		// 48 frames at fire rate 3: three balls, 20 down to 17.
		Shoot(0.8f);
		Assert.Equal(17, shooter.actualCapacity);

		// Held a full second; the reload is still running afterwards, so the marker still holds
		// 17.
		Input.SetButton("Reload", true);
		UnityHost.RunFrames(60);
		Input.SetButton("Reload", false);
		Assert.True(balls.IsReloading());
		Assert.Equal(17, shooter.actualCapacity);
		// After 130 frames in all the reload is done: the marker is back to 20 and the total is
		// 330 minus 3, 327.
		UnityHost.RunFrames(70);
		Assert.False(balls.IsReloading());
		Assert.Equal(20, shooter.actualCapacity);
		Assert.Equal(327, balls.TotalUsableBalls);
	}

	[Fact]
	public void AQuickReloadIsBoughtWithXfpdAndRefusedWhenItCannotBePaid()
	{
		Spawn();
		PlayerData data = GameData.GetInstance().datas.player;
		Shoot(0.8f);
		// Called directly, with the same 130 frames as the reload test, so the counts match it.
		balls.Reload();
		UnityHost.RunFrames(130);
		Assert.Equal(327, balls.TotalUsableBalls);

		player.BuyQuickReload();
		// RunUntil runs up to 300 frames; the quick reload must bring XFPD to 480 and the total
		// back to 350.
		Assert.True(UnityHost.RunUntil(() => data.XFPD == 480, 300));
		Assert.Equal(350, balls.TotalUsableBalls);

		// Too little XFPD: the purchase is refused with the localized popup and the balance stays
		// 10.
		data.XFPD = 10;
		player.BuyQuickReload();
		Assert.Equal(Localization.instance.Get("QuickReloadNoXFPD"), WaitFor<ValidationPopup>().message.text);
		Assert.Equal(10, data.XFPD);
	}

	[Fact]
	public void TheEquippedItemsAndColoursAreDressedOnThePlayer()
	{
		Spawn();
		EquipmentBuilder builder = player.GetComponent<EquipmentBuilder>();
		// The weapon slot must hold exactly one child.
		Transform weapon = builder.weaponTransform.Cast<Transform>().Single();
		Assert.Equal("Marker_Pump(Clone)", weapon.name);
		Assert.Equal("Marker_Pump_MAT_Black", weapon.GetComponent<WeaponElements>().marker.renderer.sharedMaterial.name, ignoreCase: true);
		Assert.Equal("Canon_MAT_Black", weapon.GetComponent<WeaponElements>().canon.renderer.sharedMaterial.name, ignoreCase: true);
		Transform mask = builder.maskTransform.Cast<Transform>().Single();
		Assert.Equal("Goggle_Basic(Clone)", mask.name);
		Assert.Equal("Goggle_Glass_MAT_Black", mask.GetChild(0).renderer.sharedMaterial.name, ignoreCase: true);
		Assert.Equal("Jersey_Plain_MAT_White", builder.jerseyRendererBot.sharedMaterial.name, ignoreCase: true);
		Assert.Equal("Jersey_Plain_MAT_White", builder.jerseyRendererFPS.sharedMaterials[1].name, ignoreCase: true);
		Assert.Equal("Pant_Plain_MAT_Black", builder.pantRendererFPS.sharedMaterial.name, ignoreCase: true);
		// The single pod sits at the Pods_1-1 anchor.
		Assert.Equal(builder.podsParent.FindChild("Pods_1-1").position, builder.actualPods.Single().transform.position);
		Assert.Equal("Harness_Basic", balls.podPrefab.name);
	}

	[Fact]
	public void ThePauseLocksTheInputAndTheResumeUnlocksIt()
	{
		Spawn();
		// The player is moving when the pause comes, so the stop can be seen.
		Input.SetAxis("Deplacement_Y", 1);
		UnityHost.RunFrames(30);
		Input.SetButton("Pause", true);
		UnityHost.RunFrames(5); // a key held a few frames pauses once
		Input.SetButton("Pause", false);
		// Locked once the key is released.
		Assert.True(Input_Manager.GetInstance().IsLocked());
		UnityHost.RunFrames(2);
		Assert.Equal(Vector2.zero, player.GetComponent<FPS_Motor>().MoveDirection);
		// The position is sampled after 240 frames, and 30 more frames may move the player less
		// than 0.05.
		UnityHost.RunFrames(240);
		float stopped = player.transform.position.z;
		UnityHost.RunFrames(30);
		Assert.InRange(player.transform.position.z - stopped, 0f, 0.05f);

		// Deplacement_Y is still 1, so once unlocked the player moves on more than 0.1.
		Input.SetButton("Pause", true);
		UnityHost.RunFrame();
		Assert.False(Input_Manager.GetInstance().IsLocked());
		UnityHost.RunFrames(30);
		Assert.True(player.transform.position.z > stopped + 0.1f);
	}

	[Fact]
	public void OnAPhoneWithNoMogaPadTheTouchControlsMoveTurnShootAndCrouch()
	{
		Spawn(RuntimePlatform.Android);
		// Android with no pad connected selects touch mode.
		Assert.False(MogaControllerManager.isControllerConnected());
		Assert.Equal(Input_Manager.InputMode.Tactil, Input_Manager.GetInstance().CurrentMode);

		// Finger 0 goes down and moves 100 px up the screen; 60 frames must carry the player 0.5
		// to 5 units forward.
		EasyTouch.FeedTouch(0, new Vector2(200, 200), true); // the joystick, pushed up
		EasyTouch.FeedTouch(0, new Vector2(200, 300), true);
		UnityHost.RunFrames(60);
		EasyTouch.FeedTouch(0, new Vector2(200, 300), false);
		Assert.InRange(player.transform.position.z, 0.5f, 5f);

		EasyTouch.FeedTouch(1, new Vector2(800, 300), true); // the view area: turns, and shoots at once (moving shoot button)
		// Finger 1 moves 10 px a frame, ten times, to x = 900.
		for (int i = 0; i < 10; i++)
		{
			EasyTouch.FeedTouch(1, new Vector2(800 + 10 * (i + 1), 300), true);
			UnityHost.RunFrame();
		}
		EasyTouch.FeedTouch(1, new Vector2(900, 300), false);
		UnityHost.RunFrames(30);
		Assert.InRange(player.transform.eulerAngles.y, 5f, 180f);
		// One ball left the marker: 20 down to 19.
		Assert.Equal(19, shooter.actualCapacity);

		EasyTouch.FeedTouch(2, new Vector2(200, 600), true); // the posture control, swiped down
		EasyTouch.FeedTouch(2, new Vector2(200, 540), true);
		UnityHost.RunFrames(2);
		EasyTouch.FeedTouch(2, new Vector2(200, 540), false);
		Assert.Equal(XFP_Player.Postures.Crouch, player.currentPosture.posture);
	}

	[Fact]
	public void TheHudEditorMovesTheTouchedControlWhereTheFingerGoesAndKeepsItsPlace()
	{
		Spawn(RuntimePlatform.Android);
		GUI_Manager gui = GUI_Manager.GetInstance();
		GameObject shoot = gui.onlyInGame.shoot.gameObject;
		gui.onlyInGame.ShowShootButton();
		// The editor GUI is hidden until ActivateGUIPlacement.
		Assert.False(gui.editor.editorGUI.activeSelf);
		gui.editor.ActivateGUIPlacement();
		Assert.True(gui.editor.editorGUI.activeSelf);

		shoot.SendMessage("OnPress", true); // as NGUI delivers the touch on the button
		EasyTouch.FeedTouch(0, new Vector2(960, 540), true);
		// The touch at (960, 540) must put the button at viewport (0.75, 0.75); the NotEqual makes
		// sure that point differs from the centre, so the check can tell a move from none.
		Vector3 moved = gui.nguiCamera.camera.ViewportToWorldPoint(new Vector3(0.75f, 0.75f, 0));
		Assert.NotEqual(gui.nguiCamera.camera.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 0)), moved);
		Assert.Equal(moved, shoot.transform.position);
		EasyTouch.FeedTouch(0, new Vector2(960, 540), false);
		// A later touch elsewhere leaves the button in place, so only the touched control follows.
		EasyTouch.FeedTouch(0, new Vector2(100, 100), true);
		EasyTouch.FeedTouch(0, new Vector2(100, 100), false);
		Assert.Equal(moved, shoot.transform.position);

		gui.editor.DeactivateGUIPlacement();
		// Deactivation saves the position as "x/y/z" under GUI_Shoot.
		Assert.Equal(moved.x + "/" + moved.y + "/" + moved.z, PlayerPrefs.GetString("GUI_Shoot"));
	}

	/// <summary>
	/// Calls the non-public OnPhotonSerializeView with the stream and a null message info;
	/// GetMethod returns null if it is absent, and the call then throws.
	/// </summary>
	static void Serialize(MonoBehaviour observed, PhotonStream stream)
	{
		observed.GetType().GetMethod("OnPhotonSerializeView", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(observed, new object[] { stream, null });
	}

	[Fact]
	public void ARemoteCopyReadsWhatTheLocalPlayerStreamsInTheSameOrder()
	{
		Spawn();
		// The state set here is written through LocalPlayer into a writing stream.
		player.transform.position = new Vector3(3, 0, 4);
		FPS_Animator local = player.GetComponent<FPS_Animator>();
		local.ChangeStateTo(2, 0.5f);
		local.inclinaison = 0.25f;
		local.isOut = true;
		PhotonStream written = new PhotonStream(true, null);
		Serialize(player.GetComponent<LocalPlayer>(), written);

		GameObject copy = (GameObject)Object.Instantiate(Resources.Load("MainCharacterBot"));
		// The remote copy reads the same bytes with a reading stream.
		Serialize(copy.GetComponent<RemotePlayer>(), new PhotonStream(false, written.ToArray()));
		FPS_Animator remote = copy.GetComponent<FPS_Animator>();
		Assert.Equal(2, remote.actualState);
		Assert.Equal(0.5f, remote.curStateTransiton);
		Assert.Equal(0.25f, remote.inclinaison);
		Assert.True(remote.isOut);
		// The copy moves toward the streamed position over 60 frames and must end within 0.1 of
		// it.
		UnityHost.RunFrames(60);
		Assert.True(Vector3.Distance(new Vector3(3, 0, 4), copy.transform.position) < 0.1f);
	}
}
