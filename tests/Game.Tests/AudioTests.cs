/*
 * Tests of the audio engine and of the game's sounds, driven frame by frame through UnityHost.
 * Each test plays or triggers an event, runs frames, then checks which AudioSources are playing,
 * found by event name through Playing. AudioTests covers the engine itself: its singleton, the
 * tab-separated event list, scene banks swapped on level load, sources, impacts, mixer buses and
 * pause. GameSoundTests and PlayerSoundTests go through game code instead (the menu carousel, a
 * solo map, a player's weapon, foley, barks and the options menu) after logging in as a guest, and
 * reuse Playing for every sound assertion.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

// The AG audio engine on the engine stand-in: nothing is heard, each playing event is an AudioSource that holds its clip.
public class AudioTests : EngineTest
{
	// The AudioSources that play the event now.
	public static AudioSource[] Playing(string eventName)
	{
		// Matches on the GameObject's name, so it relies on each voice being named after its
		// event; a voice that has stopped or been destroyed no longer counts.
		return Object.FindObjectsOfType<AudioSource>().Where(s => s.name == eventName && s.isPlaying).ToArray();
	}

	// A level built from its scene file, as the host builds it.
	protected static void LoadLevel(string level)
	{
		// Set before loading so that Application.LoadLevel builds the scene from
		// Root/host/Scenes/<level>.txt; the index argument is ignored.
		UnityHost.levelLoader = (name, index) => UnityHost.BuildScene(System.IO.Path.Combine(Root, "host", "Scenes", name + ".txt"));
		Application.LoadLevel(level);
		// Callers check playing ambience right after this returns, so they rely on these two
		// frames having run.
		UnityHost.RunFrames(2);
	}

	[Fact]
	public void TheEngineBootsFromItsPrefabWithTheEventListAndOutlivesALevelLoad()
	{
		// Called twice so the test can show the second call returns the same engine.
		AG_AudioEngine engine = AG_AudioEngineSingleton.GetInstance();

		Assert.Same(engine, AG_AudioEngineSingleton.GetInstance());
		AGp_AudioEvent back = engine.audioevent_pool.GetEvent("sfx_menu_back");
		Assert.Equal("sfx_menu_back", back.audio_clips[0].name);
		Assert.Equal(0.8f, back.gain);
		Assert.Same(engine.getMixer().GetBus(AG_Mixer.MENU_BUS), back.bus);
		// An ambience's clip stays null until its level's bank is loaded, while the menu clip
		// above is already there.
		Assert.Null(engine.audioevent_pool.GetEvent("amb_field_woods").audio_clips[0]);

		Application.LoadLevel("MainMenu");
		UnityHost.RunFrames(2);
		// Compared with != rather than Assert.NotNull because UnityEngine.Object's equality
		// reports a destroyed object as null, so this proves the engine survived the load.
		Assert.True(engine != null);
		Assert.Same(engine, AG_AudioEngineSingleton.GetInstance());
	}

	[Fact]
	public void TheSoundManagerSingletonIsASecondWayToTheSamePrefab()
	{
		// Goes through the sound manager alone; one frame lets the voice start.
		AG_SoundManagerSingleton.PlayEvent("sfx_menu_starting_horn");
		UnityHost.RunFrame();

		Assert.Single(Playing("sfx_menu_starting_horn"));
		Assert.NotNull(AG_SoundManagerSingleton.GetSoundManager().audioevent_pool.GetEvent("sfx_menu_back"));
	}

	[Fact]
	public void TheEventListIsReadTheSameWithACommaDecimalSeparator()
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		// fr-FR uses a comma as decimal separator, yet the list's "0.8" must still read as 0.8;
		// the finally block restores the culture for the other tests.
		CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
		try
		{
			Assert.Equal(0.8f, AG_AudioEngineSingleton.GetInstance().audioevent_pool.GetEvent("sfx_menu_back").gain);
		}
		finally { CultureInfo.CurrentCulture = culture; }
	}

	[Fact]
	public void AMalformedLineOfTheEventListIsRefusedAndTheRestKept()
	{
		GameObject go = new GameObject("Events");
		AG_AudioEventPool pool = go.AddComponent<AG_AudioEventPool>();
		pool.mixer = go.AddComponent<AG_Mixer>();
		// Of five lines only "first" and "last" may survive: "short" has too few cells, "nobus"
		// names a bus the mixer lacks, and the "#" line is a comment; "last" ends in \r\n, so its
		// final clip name must come out without the \r.
		pool.event_list_string = "first\tGood\tAll\tmenu_bus\t2D\t1\t0\t1\tFALSE\t0\t0\tclip_a\t\tclip_b\n"
			+ "short\tGood\tAll\tmenu_bus\n"
			+ "nobus\tGood\tAll\tno_such_bus\t2D\t1\t0\t1\tFALSE\t0\t0\tclip\n"
			+ "# a comment\n"
			+ "last\tGood\tAll\tsfx_3D_bus\t3D\t1\t0.1\t0.5\tTRUE\t0.2\t0.4\tclip_c\r\n";

		pool.init();

		// Keys are sorted because dictionary order is not guaranteed.
		Assert.Equal(new[] { "first", "last" }, pool.getAllAudioEvents().Keys.OrderBy(k => k));
		// The empty cell between clip_a and clip_b is not counted, giving 2.
		Assert.Equal(2, pool.GetEvent("first").audio_clips_count);
		Assert.Same(pool.GetEvent("first"), pool.getEventFromClipName("clip_b")); // past the empty cell
		Assert.True(pool.GetEvent("last").loop);
		Assert.Equal("clip_c", pool.GetEvent("last").audio_clips_names[0]);
	}

	[Fact]
	public void ALevelLoadSwapsTheSceneBankAndItsAmbiencePlaysUntilTheLevelGoes()
	{
		AG_AudioEngine engine = AG_AudioEngineSingleton.GetInstance();
		LoadLevel("Field_Woods");
		AudioSource woods = Playing("amb_field_woods").Single();
		Assert.True(woods.loop);
		Assert.Equal("amb_field_woods", woods.clip.name);
		// The volume is read only after 120 frames and compared to four decimal places.
		UnityHost.RunFrames(120);
		Assert.Equal(0.6f, woods.volume, 4);

		LoadLevel("Field_Arena");
		// Loading another level drops the woods bank's clips but keeps the menu clips.
		Assert.Null(engine.audioevent_pool.GetEvent("amb_field_woods").audio_clips[0]);
		Assert.NotNull(engine.audioevent_pool.GetEvent("sfx_menu_back").audio_clips[0]);
		Assert.Single(Playing("amb_field_arena"));
		UnityHost.RunFrames(100);
		// Within 100 frames the woods voice is destroyed, which the overloaded == null detects.
		Assert.True(woods == null);
	}

	[Fact]
	public void AnEventWaitsForItsSceneBankThenPlaysUntilStoppedByName()
	{
		// Kept across level loads by DontDestroyOnLoad; its position marks its own voice later.
		AG_Source source = new GameObject("Ambience").AddComponent<AG_Source>();
		source.template_audiosource = (GameObject)Resources.Load("Audio/PrefabAudio/AudioSourceTemplate");
		source.transform.position = new Vector3(5f, 0f, 0f);
		Object.DontDestroyOnLoad(source);
		UnityHost.RunFrame();

		source.play_audio_event("amb_field_ruins");
		UnityHost.RunFrames(2);
		// The ruins bank is not loaded yet, so nothing plays, yet the request is not lost.
		Assert.Empty(Playing("amb_field_ruins"));

		LoadLevel("Field_Ruins");
		// The level may play its own ruins ambience too, so the source's voice is picked by
		// position.
		AudioSource ambience = Playing("amb_field_ruins").Single(s => s.transform.position == source.transform.position);
		UnityHost.RunFrames(120);
		Assert.True(ambience.isPlaying);

		source.stop_audio_event("amb_field_ruins");
		UnityHost.RunFrames(30);
		// Still present 30 frames after the stop, and gone once 100 frames have run.
		Assert.True(ambience != null);
		UnityHost.RunFrames(70);
		Assert.True(ambience == null);
	}

	[Fact]
	public void TheEngineBootsInALevelWhoseNameHasOneUnderscoreAndLinksItsBank()
	{
		// The engine is not fetched beforehand, so it boots during the level load; its bank must
		// still be linked.
		LoadLevel("Field_Woods");

		Assert.Single(Playing("amb_field_woods"));
		Assert.NotNull(AG_AudioEngineSingleton.GetInstance().audioevent_pool.GetEvent("sfx_menu_back").audio_clips[0]);
	}

	[Fact]
	public void ASourcesFractionalDelayIsKept()
	{
		AG_Source source = new GameObject("Delayed").AddComponent<AG_Source>();
		source.template_audiosource = (GameObject)Resources.Load("Audio/PrefabAudio/AudioSourceTemplate");
		source.default_event = "sfx_menu_startingbeep_low";
		// Half a second: the beep must be heard after 72 frames and over 30 frames later, which a
		// delay cut to a whole number of seconds would not give.
		source.delay = 0.5f;
		UnityHost.RunFrame();

		source.play_source_event();
		UnityHost.RunFrames(72);
		Assert.Single(Playing("sfx_menu_startingbeep_low"));
		UnityHost.RunFrames(30);
		Assert.Empty(Playing("sfx_menu_startingbeep_low"));
	}

	[Fact]
	public void APropsImpactFollowsTheCollisionSpeedAndWaitsItsRetriggerTime()
	{
		Ag_Source_Impact crate = new GameObject("Crate").AddComponent<Ag_Source_Impact>();
		crate.template_audiosource = (GameObject)Resources.Load("Audio/PrefabAudio/AudioSourceTemplate");
		crate.default_event = "sfx_impact_wood";
		crate.collisionSpeedFactor = 0.1f;
		crate.collisionRetriggerTime = 0.5f;
		UnityHost.RunFrame();

		// Relative speed 5 with collisionSpeedFactor 0.1 gives 0.5, matching the volume range
		// checked below.
		Collision hit = new Collision { relativeVelocity = new Vector3(0f, -5f, 0f) };
		crate.SendMessage("OnCollisionEnter", hit);
		UnityHost.RunFrames(10);
		// Sent ten frames after the first hit, inside the 0.5 s retrigger time, so the Single
		// below shows it was ignored.
		crate.SendMessage("OnCollisionEnter", hit);
		UnityHost.RunFrames(30);
		AudioSource impact = Playing("sfx_impact_wood").Single();
		Assert.InRange(impact.volume, 0.5f, 0.65f);

		// Forty frames after the first hit this one plays beside the still-playing voice, hence
		// two.
		crate.SendMessage("OnCollisionEnter", hit);
		UnityHost.RunFrame();
		Assert.Equal(2, Playing("sfx_impact_wood").Length);
	}

	[Fact]
	public void MuteAndVolumesReachTheVoicesThroughTheMixerBuses()
	{
		AG_AudioEngine engine = AG_AudioEngineSingleton.GetInstance();
		engine.play_event_source("sfx_menu_startingbeep_high", 1f);
		UnityHost.RunFrame();
		AudioSource beep = Playing("sfx_menu_startingbeep_high").Single();

		// A bus gain change reaches a voice already playing within one frame, and
		// cutAllSound(true) then takes it to 0.
		engine.setBusVolume(AG_Mixer.MENU_BUS, AGp_Bus.GainType.GlobalUserGain, 1f, 0.5f);
		UnityHost.RunFrame();
		Assert.Equal(0.5f, beep.volume, 4);

		engine.getMixer().cutAllSound(true);
		UnityHost.RunFrame();
		Assert.Equal(0f, beep.volume);
	}

	[Fact]
	public void ThePauseMutesAndTheResumeKeepsTheUsersMute()
	{
		AG_Mixer mixer = AG_AudioEngineSingleton.GetInstance().getMixer();
		UnityHost.RunFrame();

		// Pausing mutes and resuming unmutes, but a mute set by cutAllSound before the pause must
		// survive the resume.
		UnityHost.SendApplicationPause(true);
		Assert.False(mixer.isSoundOn());
		UnityHost.SendApplicationPause(false);
		Assert.True(mixer.isSoundOn());

		mixer.cutAllSound(true);
		UnityHost.SendApplicationPause(true);
		UnityHost.SendApplicationPause(false);
		Assert.False(mixer.isSoundOn());
	}
}

// The sounds of the menu scene and of a match, logged in as a guest.
public class GameSoundTests : ServerTest
{
	public GameSoundTests() : base(false)
	{
		Program.CreateMenuScene();
		WaitFor<ChoicePopup>().SendMessage("Guest");
		WaitForLoad(1);
		UnityHost.RunFrame(); // floor 0, shown when the intro ends, starts
	}

	[Fact]
	public void TheCarouselsMoveSoundPlaysOnTheDefaultSourceForItsClipsLength()
	{
		// Up to 300 frames are allowed for the carousel to exist.
		Assert.True(UnityHost.RunUntil(() => GameObject.Find("items") != null, 300));
		UnityHost.RunFrame();
		Program.Deliver("items MoveUp");
		UnityHost.RunFrame();
		AudioSource back = AudioTests.Playing("sfx_menu_back").Single();
		Assert.Equal("sfx_menu_back", back.clip.name);
		// The expected volume is the event's 0.8 gain times 0.25.
		Assert.Equal(0.8f * 0.25f, back.volume, 4);

		UnityHost.RunFrames(65);
		// After 65 frames the voice is destroyed, its clip having ended.
		Assert.True(back == null);
	}

	[Fact]
	public void AShotInTheExplorationLevelPlaysItsBallsImpactOnTheWall()
	{
		Program.Deliver("LoadMap Solo_Exploration Menu 1");
		Assert.True(UnityHost.RunUntil(() => GameObject.Find("ObjectifsSoloPopup(Clone)") != null, 1200));
		Program.Deliver("ObjectifsSoloPopup(Clone) Validate");
		UnityHost.RunFrame();
		// Finger 1 pressed at 1000,360 fires the first shot.
		Program.Deliver("Touch 1 1000 360 1");
		Assert.True(UnityHost.RunUntil(() => AudioTests.Playing("sfx_gun_shot_1st").Length > 0, 60));
		Program.Deliver("Touch 1 1100 360 1"); // turned off the row of targets ahead, towards the wall
		Assert.True(UnityHost.RunUntil(() => AudioTests.Playing("sfx_impact_dirt").Length > 0, 120));
		// Releases the finger so the touch does not stay held.
		Program.Deliver("Touch 1 1100 360 0");
	}
}

// The player's sounds: a guest's player instantiated by SoloPlayerManager on a floor, as in the player tests.
public class PlayerSoundTests : ServerTest
{
	XFP_Player player;

	public PlayerSoundTests() : base(false)
	{
		// Set before the scene is built, so code reading Application.platform sees a Windows
		// player.
		Application.platform = RuntimePlatform.WindowsPlayer;
		Program.CreateMenuScene();
		WaitFor<ChoicePopup>().SendMessage("Guest");
		WaitForLoad(1);
		Application.LoadLevel("Level");
		UnityHost.RunFrame();
		// Centred at -0.5 with height 1, the floor's top sits at y = 0 for the player to stand on.
		GameObject floor = new GameObject("Floor");
		floor.transform.position = new Vector3(0f, -0.5f, 0f);
		floor.AddComponent<BoxCollider>().size = new Vector3(100f, 1f, 100f);
		SoloPlayerManager solo = new GameObject("SoloPlayerManager").AddComponent<SoloPlayerManager>();
		player = solo._player;
		UnityHost.RunFrames(20);
		solo.ActivePlayer();
		UnityHost.RunFrame();
	}

	/// <summary>
	/// Holds the button for the given frames, then one more frame lets the release be seen.
	/// </summary>
	static void Press(string button, int frames)
	{
		Input.SetButton(button, true);
		UnityHost.RunFrames(frames);
		Input.SetButton(button, false);
		UnityHost.RunFrame();
	}

	[Fact]
	public void AShotADryFireAndAReloadPlayTheMarkersSounds()
	{
		FPS_Shooter shooter = player.GetComponent<FPS_Shooter>();
		Press("Fire1", 1);
		Assert.Single(AudioTests.Playing("sfx_gun_shot_1st"));

		// An empty magazine makes the next press a dry fire; 60 frames pass before it.
		shooter.actualCapacity = 0;
		UnityHost.RunFrames(60);
		Press("Fire1", 1);
		Assert.Single(AudioTests.Playing("sfx_gun_dryfire_1st"));

		Press("Reload", 1);
		AudioSource reload = AudioTests.Playing("sfx_gun_reload").Single();
		// The reload voice sits at the GunReload marker's position.
		Assert.Equal(GameObject.Find("GunReload").transform.position, reload.transform.position);
	}

	[Fact]
	public void ABallOnAWoodenWallPlaysTheWoodImpact()
	{
		GameObject wall = new GameObject("Wall");
		wall.tag = "Module_Wood";
		wall.layer = LayerMask.NameToLayer("BallImpact");
		// Ten units ahead and 1.6 up, on the BallImpact layer; the Module_Wood tag selects the
		// wood impact.
		wall.transform.position = player.transform.position + player.transform.forward * 10f + Vector3.up * 1.6f;
		wall.AddComponent<BoxCollider>().size = new Vector3(20f, 20f, 1f);

		Input.SetButton("Fire1", true);
		Assert.True(UnityHost.RunUntil(() => AudioTests.Playing("sfx_impact_wood").Length > 0, 120));
		Input.SetButton("Fire1", false);
	}

	[Fact]
	public void APostureChangeAndTheWalksAnimationEventsPlayTheFoley()
	{
		Press("Crouch", 2);
		Assert.Single(AudioTests.Playing("sfx_posture_crouch"));

		Animator model = player.transform.Find("Model").GetComponent<Animator>();
		// The animation events are sent by hand with Speed set to walking.
		model.SetFloat("Speed", 1f);
		model.SendMessage("PlayGenericFootstep", 1);
		model.SendMessage("PlayFrictionEvent", 1);
		UnityHost.RunFrame();
		Assert.Single(AudioTests.Playing("sfx_step"));
		Assert.Single(AudioTests.Playing("sfx_cloth_walk"));
	}

	[Fact]
	public void AnotherPlayersShotIsHeardInTheThirdPerson()
	{
		GameObject other = (GameObject)Object.Instantiate(Resources.Load("MainCharacterBot"), new Vector3(0f, 0f, 5f), Quaternion.identity);
		UnityHost.RunFrames(2);
		// Owner 2 is not the local player, so its shot must use the third-person event only.
		other.GetComponent<PhotonView>().ownerId = 2;

		other.GetComponent<FPS_Shooter>().FakeShoot(other.transform.position, Vector3.zero, 0f, false); // as its RemotePlayer's Fire does
		UnityHost.RunFrame();
		Assert.Equal(other.transform.position, AudioTests.Playing("sfx_gun_shot_3rd").Single().transform.position);
		Assert.Empty(AudioTests.Playing("sfx_gun_shot_1st"));
	}

	// The game mode of a match, as FPS_Hit tells it each hit.
	class Rules : GM_Base
	{
		/// <summary>
		/// Lets every hit through, so ReceiveHit reaches the bark.
		/// </summary>
		public override bool CanPlayerBeHit(GameObject playerHit, GameObject shooter) { return true; }
		public override void OnPlayerHit(int playerHitID, int shooterID) { }
	}

	[Fact]
	public void AHitTakenAndTheMystsBreathPlayTheBarks()
	{
		// A room gives PhotonNetwork.player an ID to own the player's view.
		PhotonNetwork.CreateRoom("Match", true, true, 2);
		new GameObject("Rules").AddComponent<Rules>();
		UnityHost.RunFrame();
		PhotonView view = player.GetComponent<PhotonView>();
		view.ownerId = PhotonNetwork.player.ID; // as PhotonNetwork.Instantiate gives it in a match
		view.RPC("ReceiveHit", PhotonTargets.All, 2, false);
		UnityHost.RunFrame();
		Assert.Single(AudioTests.Playing("sfx_hit_me"));

		FPS_MystManager myst = GUI_Manager.GetInstance().onlyInGame.buee;
		myst.mystSpeedDecrease = 0f; // the myst stays where it is put
		myst.ForceMyst(30f);
		UnityHost.RunFrames(40);
		// The breath volume follows the myst: 30 / 200 = 0.15.
		Assert.Equal(30f / 200f, AudioTests.Playing("sfx_breath_slow").Single().volume, 3);
		myst.ForceMyst(0f);
		UnityHost.RunFrames(40);
		Assert.Empty(AudioTests.Playing("sfx_breath_slow"));
	}

	[Fact]
	public void TheOptionsMuteAndVolumesReachTheMixerBusesAndAreKept()
	{
		GUI_Manager.GetInstance().ShowOptions();
		SettingsMenu options = GUI_Manager.GetInstance().optionMenu;
		// DisableSound is sent as a message; Save must then write the mute and both volumes to
		// PlayerPrefs.
		options.SendMessage("DisableSound");
		options.OnVolumeFxChange(0.4f);
		options.OnVolumeMusicChange(0.7f);
		options.Save();
		UnityHost.RunFrame();

		AG_Mixer mixer = AG_AudioEngineSingleton.GetInstance().getMixer();
		Assert.False(mixer.isSoundOn());
		Assert.Equal(0.4f, mixer.GetBus(AG_Mixer.SFX_3D_BUS).user_gain);
		Assert.Equal(0.7f, mixer.GetBus(AG_Mixer.MUSIC_INGAME_BUS).user_gain);
		Assert.Equal("False", PlayerPrefs.GetString("SoundState"));
		Assert.Equal(0.4f, PlayerPrefs.GetFloat("VolumeFxs"));
		Assert.Equal(0.7f, PlayerPrefs.GetFloat("VolumeMusic"));
	}
}
