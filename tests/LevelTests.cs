/*
 * Drives gameplay scenes through the Scene and Host helpers and checks player movement and
 * jumping, death and reload, pick-ups, level completion, the platform behaviours, the height
 * meter, sounds and small utility components. Each test loads a level with a setup callback that
 * builds or fetches the objects it needs. It then sets input through Input.axes, mousePosition,
 * touches or Host.Press, advances time with Scene.Run, and asserts on transforms, animation clips,
 * PlayerPrefs and the sound names reported by Scene.Played. PlayerCols.levelOver and
 * GameMenu.vertMov are static fields, so a test sets them itself before relying on them. Timing is
 * counted in Run steps: the reload named as three seconds lands between 29 and 31 steps after
 * death, and the cut-away named as a tenth fires on the second step.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests
{
	[Fact]
	public void G1_WalksAtSpeedFacingItsWayJumpsAndStopsOnDeath()
	{
		PlayerController pc = null;
		// The callback assigns pc because the player only exists once Scene.Load has built the
		// level.
		Scene.Load("Level1", () => pc = Scene.Player());
		Input.axes["Horizontal"] = -1;
		Scene.Run(1);
		// With the axis at -1, a single Run step is expected to leave the player 0.6 to the left,
		// compared to three decimal places.
		Assert.Equal(-0.6f, pc.transform.position.x, 3);
		// Facing is shown by flipping the x scale of the sprite child, not of the player, so
		// facing left reads -1.
		Assert.Equal(-1, pc.theSprite.transform.localScale.x);
		Assert.Equal("Walk", pc.animSprite.CurrentClip.name);
		Host.Press("Jump");
		Scene.Run(2);
		Assert.True(pc.transform.position.y > 0);
		Assert.Equal("Jump", pc.animSprite.CurrentClip.name);
		// After ChangeGravity(0) the player is expected to hold its exact position over two steps
		// and play the Die clip.
		pc.ChangeGravity(0);
		var at = pc.transform.position;
		Scene.Run(2);
		Assert.Equal(at, pc.transform.position);
		Assert.Equal("Die", pc.animSprite.CurrentClip.name);
	}

	[Fact]
	public void G1_EachJumpPressSpendsOneJumpUpToMaxJumpsThenLandingRefillsThemWithTheLandSound()
	{
		PlayerController pc = null;
		SoundManager sounds = null;
		Scene.Load("Level1", () => { pc = Scene.Player(); sounds = Scene.Music(); });
		Host.Press("Jump");
		// Holding Jump for three steps spends one jump; moveDirection.y already below jumpSpeed
		// shows the upward speed is being reduced while airborne.
		Scene.Run(3);
		Assert.Equal(1, pc.canJump);
		Assert.True(pc.moveDirection.y < pc.jumpSpeed);
		// Jump is released for a step so that the next press counts as a new press, taking canJump
		// to 2.
		Host.Release("Jump");
		Scene.Run(1);
		Host.Press("Jump");
		Scene.Run(1);
		Assert.Equal(2, pc.canJump);
		pc.MakeJump();
		Host.Release("Jump");
		// MakeJump is called directly, then 30 steps let the player come down; landing resets
		// canJump to 0 and plays the land sound.
		Scene.Run(30);
		Assert.Equal(0, pc.canJump);
		Assert.Equal("land", Scene.Played(sounds));
	}

	[Fact]
	public void G1_FirstHorInputStartsTheTimerAndThePlayerRidesItsPlatform()
	{
		PlayerController pc = null;
		GameObject platform = null;
		Scene.Load("Level1", () => { pc = Scene.Player(); platform = Scene.Make("Platform", "Untagged", 0, -1); platform.Add<Collider>(); });
		// levelOver starts true so the test can watch the first HOR input clear it; two steps
		// without input leave it set.
		PlayerCols.levelOver = true;
		// A faked controller hit with an upward normal makes the platform the ground the player
		// stands on.
		pc.controller.hit = new ControllerColliderHit { collider = platform.collider, normal = Vector3.up };
		Scene.Run(2);
		Assert.True(PlayerCols.levelOver);
		// Moving the platform one unit to the right before the next step should carry the player
		// with it, so x ends at 1.
		platform.transform.position += new Vector3(1, 0, 0);
		// The timer listens to HOR, not Horizontal; its first non-zero value clears levelOver.
		Input.axes["HOR"] = 1;
		Scene.Run(1);
		Assert.False(PlayerCols.levelOver);
		Assert.Equal(1, pc.transform.position.x, 3);
	}

	[Fact]
	public void G2_PointerHeldOnMoveButtonsRampsVertMovAndJumpsAndStopsOffThem()
	{
		PlayerController pc = null;
		Scene.Load("Level1", () =>
		{
			// GameMenu on the camera reads the pointer over objects tagged MoveBtns; BtnRight sits
			// at (5,-3) and BtnJump at (7,-3).
			var menu = Scene.Camera().gameObject.Add<GameMenu>();
			menu.player = (pc = Scene.Player()).gameObject;
			Scene.Make("BtnRight", "MoveBtns", 5, -3).Add<Collider>();
			Scene.Make("BtnJump", "MoveBtns", 7, -3).Add<Collider>();
		});
		PlayerCols.levelOver = true;
		Input.mousePosition = new Vector3(7, -3, 0);
		Scene.Run(2);
		Input.mousePosition = new Vector3(5, -3, 0);
		Scene.Run(1);
		// Hovering over the buttons without Fire1 held neither jumps nor moves.
		Assert.Equal((0, 0f), (pc.canJump, GameMenu.vertMov.x));
		Host.Press("Fire1");
		Scene.Run(3);
		// Holding Fire1 over BtnRight for three steps ramps vertMov.x up to 0.3, and that input
		// also clears levelOver.
		Assert.Equal(0.3f, GameMenu.vertMov.x, 3);
		Assert.False(PlayerCols.levelOver);
		Input.mousePosition = new Vector3(0, 5, 0);
		Scene.Run(2);
		// Moving the pointer off the buttons drops vertMov.x straight to 0 rather than ramping it
		// down.
		Assert.Equal(0, GameMenu.vertMov.x);
		Input.mousePosition = new Vector3(5, -3, 0);
		Scene.Run(1);
		Input.mousePosition = pc.transform.position;
		Scene.Run(1);
		// Hovering over BtnRight and then over the player with no new press leaves vertMov.x at 0.
		Assert.Equal(0, GameMenu.vertMov.x);
		Input.mousePosition = new Vector3(7, -3, 0);
		Host.Press("Fire1");
		Scene.Run(2);
		// Fire1 over BtnJump spends one jump.
		Assert.Equal(1, pc.canJump);
		Input.mousePosition = new Vector3(0, 5, 0);
		// The O key jumps again even with the pointer away from the buttons.
		Host.Press("O");
		Scene.Run(1);
		Assert.Equal(2, pc.canJump);
	}

	[Fact]
	public void G2_TouchOnBtnLeftRampsLeftForTouchControlsAndLiftingStops()
	{
		PlayerController pc = null;
		Scene.Load("Level1", () =>
		{
			// Both multiTouchEnabled and the player's touchControls are switched on before the
			// touch is read.
			Input.multiTouchEnabled = true;
			var menu = Scene.Camera().gameObject.Add<GameMenu>();
			menu.player = (pc = Scene.Player()).gameObject;
			pc.touchControls = true;
			Scene.Make("BtnLeft", "MoveBtns", 5, -3).Add<Collider>();
		});
		// vertMov.x starts at 0.5 to show that the left ramp does not continue from a rightward
		// value: two steps on BtnLeft leave it at -0.2.
		GameMenu.vertMov.x = 0.5f;
		Input.touches.Add(new Touch { position = new Vector2(5, -3), phase = TouchPhase.Stationary });
		Scene.Run(2);
		Assert.Equal(-0.2f, GameMenu.vertMov.x, 3);
		Assert.True(pc.transform.position.x < 0);
		Input.touches.Clear();
		Scene.Run(1);
		// Lifting the touch returns vertMov.x to 0 in one step.
		Assert.Equal(0, GameMenu.vertMov.x);
	}

	[Fact]
	public void G3_DeathStopsThePlayerWithTheDieSoundAndReloadsTheLevelAfterThreeSecondsWithTheSong()
	{
		PlayerController pc = null;
		SoundManager sounds = null;
		Scene.Load("Level2", () =>
		{
			pc = Scene.Player();
			// PlayerCols is given a TextMesh as timeText through the Add initialiser.
			pc.gameObject.Add<PlayerCols>(c => c.timeText = Scene.Make("Time").Add<TextMesh>());
			// The callback runs again when the level reloads. ??= keeps the SoundManager from the
			// first load, so the last assertion checks that same object resuming.
			sounds ??= Scene.Music();
			Scene.Make("Lava", "Death").Add<Collider>();
		});
		// first keeps the original player, while pc is reassigned by the callback on reload; the
		// two are compared after the reload.
		var first = pc;
		Scene.Run(1);
		// Touching an object tagged Death sets the die state and levelOver, plays die and burn,
		// and stops the song.
		Scene.Trigger(pc.gameObject, GameObject.Find("Lava"));
		Assert.Equal(CharacterAnimationState.die, pc.charState);
		Assert.True(PlayerCols.levelOver);
		Assert.Equal("die burn", Scene.Played(sounds));
		Assert.False(sounds.audio.isPlaying);
		Scene.Run(29);
		// UnityEngine.Object converts to false once destroyed. The original player still exists 30
		// steps after death and is gone after 32.
		Assert.True(first);
		Scene.Run(2);
		Assert.False(first);
		Assert.NotSame(first, pc);
		Assert.Equal("Level2", Application.loadedLevelName);
		Assert.True(sounds.audio.isPlaying);
	}

	[Fact]
	public void G3_PickUpMakesTheStarParticleAndIsRemoved()
	{
		GameObject player = null;
		// A bare Player-tagged object with PlayerCols is enough for the pick-up path; the star
		// sits at (3,1).
		Scene.Load("Level1", () => { Scene.Music(); player = Scene.Make("Player", "Player"); player.Add<PlayerCols>(); Scene.Make("Star", "PickUp", 3, 1).Add<Collider>(); });
		Scene.Run(1);
		Scene.Trigger(player, GameObject.Find("Star"));
		Scene.Run(1);
		Assert.Null(GameObject.Find("Star"));
		// The particle appears where the star was.
		Assert.Equal(new Vector3(3, 1, 0), GameObject.Find("StarParticle").transform.position);
	}

	[Fact]
	public void G4_FinishOpensTheWinPopupAndSavesStarsAndTheLevelCode()
	{
		PlayerController pc = null;
		TitleScreen cam = null;
		Scene.Load("Level1", () =>
		{
			Scene.Music();
			cam = Scene.Camera();
			pc = Scene.Player();
			// PlayerCols gets the time text and the camera, whose TitleScreen holds the O, A and U
			// button slots checked at the end.
			pc.gameObject.Add<PlayerCols>(c => (c.timeText, c.cam) = (Scene.Make("Time").Add<TextMesh>(), cam.gameObject));
			Scene.Make("Star", "PickUp").Add<Collider>();
			Scene.Make("Finish", "Finish").Add<Collider>();
		});
		// Before finishing, level 1 is saved with code 1, the next levels with 0, and 4 stars are
		// banked.
		PlayerPrefsX.SetIntArray("Levels", new[] { 1, 0, 0 });
		PlayerPrefs.SetInt("Stars", 4);
		Input.axes["HOR"] = 1;
		// HOR starts the timer and 11 steps pass, which the popup shows as 0:01:1 against the
		// 0:02:5 award time.
		Scene.Run(11);
		Scene.Trigger(pc.gameObject, GameObject.Find("Star"));
		Scene.Trigger(pc.gameObject, GameObject.Find("Finish"));
		Scene.Run(20);
		var popUp = GameObject.Find("WinPopup").transform;
		Assert.Equal("0:01:1", popUp.Find("txtTime").GetComponent<TextMesh>().text);
		Assert.Equal("Award: 0:02:5", popUp.Find("txtTimeToBeat").GetComponent<TextMesh>().text);
		// Finishing inside the award time with the star picked up shows all three stars and the
		// banner.
		Assert.True(new[] { "star1", "star2", "star3", "Banner" }.All(s => popUp.Find(s).gameObject.active));
		// Three stars are earned on this run, taking the bank from 4 to 7.
		Assert.Equal("7", popUp.Find("txtStars").GetComponent<TextMesh>().text);
		Assert.Equal(7, PlayerPrefs.GetInt("Stars", 0));
		// Level 1 rises to code 6, level 2 is unlocked with 1, and the third entry stays 0.
		Assert.Equal("6|1|0", PlayerPrefs.GetString("Levels"));
		// The popup's Next, Quit and Replay buttons are bound to the camera's O, A and U slots.
		Assert.Equal((popUp.Find("NextBtn").gameObject, popUp.Find("QuitBtn").gameObject, popUp.Find("ReplayBtn").gameObject), (cam.O, cam.A, cam.U));
	}

	[Theory]
	[InlineData(1, false, false, 2)]
	[InlineData(1, true, false, 3)]
	[InlineData(1, false, true, 4)]
	[InlineData(3, false, true, 5)]
	[InlineData(4, true, false, 5)]
	[InlineData(2, true, true, 6)]
	[InlineData(6, false, false, 6)]
	public void G4_AwardStarsCodesOnlyRiseAndUnlockTheNextLevel(int saved, bool fast, bool pickUp, int code)
	{
		// The codes merge the saved result with this run. 2 means completed, 3 adds the fast star
		// and 4 the pick-up star. 5 holds both stars earned on different runs, as the (3, pickUp)
		// and (4, fast) rows show, and 6 holds both from one run. A saved 6 is never lowered. The
		// next level is always set to 1.
		PlayerCols cols = null;
		Scene.Load("Level1", () => { Scene.Music(); cols = Scene.Make("Player", "Player").Add<PlayerCols>(); Scene.Make("Star", "PickUp").Add<Collider>(); });
		Scene.Run(1);
		PlayerPrefsX.SetIntArray("Levels", new[] { saved, 0 });
		if (pickUp) Scene.Trigger(cols.gameObject, GameObject.Find("Star"));
		// timeTaken 2 counts as fast and 3 does not, consistent with the 2.5 award time shown in
		// the finish test.
		cols.timeTaken = fast ? 2 : 3;
		cols.AwardStars();
		Assert.Equal(new[] { code, 1 }, PlayerPrefsX.GetIntArray("Levels"));
	}

	[Fact]
	public void G5_MovePlayerAndRotatePlayerFaceAndMoveTheWayOfTheAxis()
	{
		MovePlayer mover = null;
		RotatePlayer turner = null;
		Scene.Load("Level1", () =>
		{
			mover = Scene.Make("Player", "Player").Add<CharacterController>().gameObject.Add<MovePlayer>(m => (m.speed, m.maxJumps, m.jumpStrength, m.gravitySpd) = (2, 2, 2, 10));
			turner = Scene.Make("Sprite").Add<RotatePlayer>();
		});
		Input.axes["Horizontal"] = -1;
		Scene.Run(1);
		// With speed 2, one step at axis -1 moves x to -2.
		Assert.Equal(-2, mover.transform.position.x);
		// MovePlayer flips its own x scale, and RotatePlayer on a separate object turns to face
		// left on the same axis.
		Assert.Equal(-1, mover.transform.localScale.x);
		Assert.False(turner.faceRight);
		Assert.Equal(-1, turner.transform.localScale.x);
		Host.Press("w");
		Scene.Run(1);
		// w jumps by jumpStrength 2 in one step.
		Assert.Equal(2, mover.transform.position.y);
		Scene.Run(1);
		Host.Release("w");
		Scene.Run(1);
		Host.Press("w");
		Scene.Run(1);
		// Releasing and pressing w again uses the second of the two jumps, and the height reaches
		// 4.
		Assert.Equal(4, mover.transform.position.y, 3);
	}

	[Theory]
	[InlineData(true, 0f, "11111111110000001111110000")]
	[InlineData(true, 1f, "11111111110000000000011111")]
	[InlineData(false, 0f, "11111111110000000000000000")]
	public void G6_BlinkingPlatformTogglesAfterStartDelayOnItsTimer(bool resets, float offDelay, string states)
	{
		GameObject block = null;
		Scene.Load("Level1", () =>
		{
			var plat = Scene.Make("Blink");
			block = Scene.Make("Block", "Untagged", 0, 0, plat);
			plat.Add<PlatBlinking>(b => (b.theObj, b.automated, b.resets, b.startDelay, b.delay, b.offDelay) = (block, true, resets, 1, 0.5f, offDelay));
		});
		// Each character records block.active after one more step. With startDelay 1 the block
		// stays on for ten steps. With resets it then cycles, and offDelay lengthens the off
		// stretch from 6 steps at 0 to 11 at 1. Without resets it switches off once and stays off.
		var seen = "";
		for (int i = 0; i < states.Length; i++)
		{
			Scene.Run(1);
			seen += block.active ? "1" : "0";
		}
		Assert.Equal(states, seen);
	}

	[Fact]
	public void G6_TouchSwitchesTheBlockOffWithTheBreakSoundAndResetsBack()
	{
		GameObject plat = null, block = null, player = null;
		SoundManager sounds = null;
		Scene.Load("Level1", () =>
		{
			sounds = Scene.Music();
			player = Scene.Make("Player", "Player");
			player.Add<Collider>();
			plat = Scene.Make("Blink");
			plat.Add<Collider>();
			block = Scene.Make("Block", "Untagged", 0, 0, plat);
			plat.Add<PlatBlinking>(b => (b.theObj, b.switchOnTouch, b.resets, b.delay) = (block, true, true, 0.5f));
		});
		// switchOnTouch hides the block as soon as the player touches the platform and plays
		// break; resets brings it back within six steps.
		Scene.Trigger(plat, player);
		Assert.False(block.active);
		Assert.Equal("break", Scene.Played(sounds));
		Scene.Run(6);
		Assert.True(block.active);
	}

	[Fact]
	public void G7_FallingPlatformTurnsRedFallsAndComesBackWithItsColour()
	{
		GameObject plat = null, player = null;
		Scene.Load("Level1", () =>
		{
			(player = Scene.Make("Player", "Player")).Add<Collider>();
			plat = Scene.Make("Falling", "Untagged", 2, 5);
			plat.Add<Renderer>(r => r.material.color = new Color(0, 1, 0));
			plat.Add<PlatFalling>(f => (f.movePos, f.delay, f.resetTime, f.smoothTime) = (new Vector3(0, -3, 0), 0.5f, 2, 0.3f));
		});
		Scene.Run(1);
		// The touch tints the platform red. After 20 steps it is near (2,-3,0), and after 6 more
		// it is back at (2,5,0) in its own green.
		Scene.Trigger(plat, player);
		Assert.Equal(Color.red, plat.renderer.material.color);
		Scene.Run(20);
		Scene.Near(new Vector3(2, -3, 0), plat.transform.position);
		Scene.Run(6);
		Assert.Equal(new Vector3(2, 5, 0), plat.transform.position);
		Assert.Equal(new Color(0, 1, 0), plat.renderer.material.color);
	}

	[Fact]
	public void G8_HiddenPlatformShowsOnceTouched()
	{
		GameObject plat = null, player = null;
		Scene.Load("Level1", () => { (player = Scene.Make("Player", "Player")).Add<Collider>(); (plat = Scene.Make("Hidden")).Add<Renderer>(); plat.Add<PlatInvisible>(); });
		Scene.Run(1);
		// PlatInvisible hides the renderer once the level runs, and a touch shows it again.
		Assert.False(plat.renderer.enabled);
		Scene.Trigger(plat, player);
		Assert.True(plat.renderer.enabled);
	}

	/// <summary>
	/// Builds a platform at (2,1) with moveAmmount (3,0,0), touches it and waits 20 steps. Both G9
	/// tests start from the state it returns.
	/// </summary>
	static (GameObject plat, GameObject player) MovingPlatform(bool fallAfter)
	{
		GameObject plat = null, player = null;
		Scene.Load("Level1", () =>
		{
			(player = Scene.Make("Player", "Player")).Add<Collider>();
			plat = Scene.Make("Moving", "Untagged", 2, 1);
			plat.Add<Renderer>(r => r.material.color = new Color(0, 1, 0));
			plat.Add<PlatMoving>(m => (m.moveAmmount, m.delay, m.resetTime, m.smoothTime, m.fallSmoothTime, m.fallAfter) = (new Vector3(3, 0, 0), 0.2f, 2, 0.1f, 1, fallAfter));
		});
		Scene.Run(1);
		Scene.Trigger(plat, player);
		Scene.Run(20);
		return (plat, player);
	}

	[Fact]
	public void G9_MovingPlatformTurnsBlueMovesAndGoesBackWhenLeft()
	{
		var (plat, player) = MovingPlatform(false);
		// The start (2,1) plus moveAmmount (3,0,0) gives the target near (5,1), and the platform
		// turns blue while moved.
		Scene.Near(new Vector3(5, 1, 0), plat.transform.position);
		Assert.Equal(Color.blue, plat.renderer.material.color);
		// Leaving the trigger sends the platform home and restores its green; a later touch moves
		// it out again.
		Scene.Trigger(plat, player, "OnTriggerExit");
		Scene.Run(20);
		Assert.Equal(new Vector3(2, 1, 0), plat.transform.position);
		Assert.Equal(new Color(0, 1, 0), plat.renderer.material.color);
		Scene.Trigger(plat, player);
		Scene.Run(30);
		Scene.Near(new Vector3(5, 1, 0), plat.transform.position);
	}

	[Fact]
	public void G9_FallAfterDropsFiveUnitsThenResetsHomeWithItsColour()
	{
		var (plat, player) = MovingPlatform(true);
		// With fallAfter, the platform has dropped below its start y of 1 and turned red by the
		// time the helper returns.
		Assert.True(plat.transform.position.y < 1);
		Assert.Equal(Color.red, plat.renderer.material.color);
		Scene.Run(20);
		Assert.Equal(new Vector3(2, 1, 0), plat.transform.position);
		Assert.Equal(new Color(0, 1, 0), plat.renderer.material.color);
		Scene.Trigger(plat, player);
		Scene.Run(5);
		// Once reset, a new touch moves the platform right past x = 4 within five steps.
		Assert.True(plat.transform.position.x > 4);
	}

	/// <summary>
	/// instant selects instantTel with a 0.5 delay, or standing with no delay. The player starts at
	/// z = 2 so the tests can check that teleporting keeps z.
	/// </summary>
	static (GameObject plat, GameObject player, SoundManager sounds) Teleport(bool instant)
	{
		GameObject plat = null, player = null;
		SoundManager sounds = null;
		Scene.Load("Level1", () =>
		{
			sounds = Scene.Music();
			(player = Scene.Make("Player", "Player")).Add<Collider>();
			player.transform.position = new Vector3(0, 0, 2);
			plat = Scene.Make("Teleport");
			plat.Add<PlatTeleport>(t => (t.movePos, t.delay, t.instantTel, t.upNum) = (Scene.Make("Target", "Untagged", 10, 10).transform, instant ? 0.5f : 0, instant, 0.5f));
		});
		Scene.Run(1);
		return (plat, player, sounds);
	}

	[Fact]
	public void G10_InstantTeleportSendsThePlayerToMovePosAfterDelayKeepingItsZ()
	{
		var (plat, player, sounds) = Teleport(true);
		Scene.Trigger(plat, player);
		// Nothing happens for four steps after the touch; by six steps the player is at the
		// target's x and y with z still 2.
		Scene.Run(4);
		Assert.Equal(new Vector3(0, 0, 2), player.transform.position);
		Scene.Run(2);
		Assert.Equal(new Vector3(10, 10, 2), player.transform.position);
		Assert.Equal("teleport", Scene.Played(sounds));
		Assert.True(GameObject.Find("TeleportParticle"));
	}

	[Fact]
	public void G10_StandingTeleportFiresOnceStandingDrainsTheRefilledCharge()
	{
		var (plat, player, _) = Teleport(false);
		// Exiting and waiting two steps refills the charge. The first OnTriggerStay step then
		// leaves the player in place, and the second sends it.
		Scene.Trigger(plat, player, "OnTriggerExit");
		Scene.Run(2);
		Scene.Trigger(plat, player, "OnTriggerStay");
		Scene.Run(1);
		Assert.Equal(new Vector3(0, 0, 2), player.transform.position);
		Scene.Trigger(plat, player, "OnTriggerStay");
		Scene.Run(1);
		Assert.Equal(new Vector3(10, 10, 2), player.transform.position);
	}

	[Fact]
	public void G11_HeightMeterPlacesMarkersInProportionHeldWithinTheMeter()
	{
		HeightMeter meter = null;
		Scene.Load("Level1", () =>
		{
			Scene.Make("MarkerTop", "Untagged", 0, 100);
			Scene.Make("MarkerBottom");
			Scene.Make("LavaMarker", "Untagged", 0, 20);
			Scene.Make("Player", "Player", 0, 50);
			meter = Scene.Make("Meter").Add<HeightMeter>(m => (m.topMeter, m.bottomMeter, m.playerInd, m.lavaInd) =
				(Scene.Make("Top", "Untagged", 5, 10).transform, Scene.Make("Bottom", "Untagged", 5).transform, Scene.Make("PlayerInd").transform, Scene.Make("LavaInd").transform));
		});
		Scene.Run(1);
		// The markers span y 0 to 100 and the meter spans y 0 to 10. A player at 50 gives
		// 50/100·10 = 5 and lava at 20 gives 2. At 300 and -50 the indicators hold at the meter's
		// ends, 10 and 0.
		Assert.Equal((5f, 2f), (meter.playerInd.position.y, meter.lavaInd.position.y));
		GameObject.Find("Player").transform.position = new Vector3(0, 300, 0);
		GameObject.Find("LavaMarker").transform.position = new Vector3(0, -50, 0);
		Scene.Run(1);
		Assert.Equal((10f, 0f), (meter.playerInd.position.y, meter.lavaInd.position.y));
	}

	[Fact]
	public void G12_SoundsPlayAndDeathStopsTheSongUntilResumed()
	{
		SoundManager sounds = null;
		Scene.Load("Level1", () => sounds = Scene.Music());
		SoundManager.inst.PlayLand();
		SoundManager.inst.PlayBreakWall();
		SoundManager.inst.PlayTeleport();
		SoundManager.inst.PlayDie();
		// Each Play call adds its sound names to Scene.Played, and PlayDie adds both die and burn
		// and stops the song until ResumeSong.
		Assert.Equal("land break teleport die burn", Scene.Played(sounds));
		Assert.False(sounds.audio.isPlaying);
		SoundManager.inst.ResumeSong();
		Assert.True(sounds.audio.isPlaying);
	}

	[Fact]
	public void G13_MoveObjMovesEachStepWhileTheLevelRunsAndDiesAfterItsLife()
	{
		MoveObj rock = null;
		Scene.Load("Level1", () => rock = Scene.Make("Rock").Add<MoveObj>(m => (m.dir, m.dies, m.life) = (new Vector3(1, 0, 0), true, 0.5f)));
		Scene.Run(2);
		PlayerCols.levelOver = true;
		Scene.Run(2);
		// The rock moves one unit per step for the first two steps and stops moving once levelOver
		// is set.
		Assert.Equal(2, rock.transform.position.x);
		Assert.True(rock);
		Scene.Run(1);
		// With life 0.5 the rock is gone by the fifth step.
		Assert.False(rock);
	}

	[Fact]
	public void G13_TidyObjectIsRemovedAfterItsLife()
	{
		GameObject dust = null;
		Scene.Load("Level1", () => (dust = Scene.Make("Dust")).Add<TidyObject>(t => t.life = 1));
		Scene.Run(9);
		// life 1 survives nine steps and is gone at the tenth.
		Assert.True(dust);
		Scene.Run(1);
		Assert.False(dust);
	}

	[Fact]
	public void G13_InvisibleObjHidesItsRendererOnWaking()
	{
		GameObject wall = null;
		Scene.Load("Level1", () => { (wall = Scene.Make("Wall")).Add<Renderer>(); wall.Add<InvisibleObj>(); });
		// No Run step is needed: the renderer is already off after loading.
		Assert.False(wall.renderer.enabled);
	}

	[Theory]
	[InlineData(typeof(TexturePannerDiffuse))]
	[InlineData(typeof(TexturePannerTint))]
	public void G13_TexturePannersScrollTheOffsetByTheirSpeedEachFrame(System.Type panner)
	{
		GameObject lava = null;
		// The speed field is set by reflection so both panner types share one test; 0.25 over two
		// steps gives a y offset of 0.5.
		Scene.Load("Level1", () => { (lava = Scene.Make("Lava")).Add<Renderer>(); panner.GetField("scrollSpeedY").SetValue(lava.AddComponent(panner), 0.25f); });
		Scene.Run(2);
		Assert.Equal(new Vector2(0, 0.5f), lava.renderer.material.mainTextureOffset);
	}

	[Fact]
	public void G13_ImmortalScriptKeepsItsObjectThroughLevelLoads()
	{
		GameObject music = null, other = null;
		// ??= tests for a real null reference, so the callback that runs again on reload keeps the
		// original objects. The asserts then see music survive the load and other destroyed.
		Scene.Load("Level1", () => { music ??= Scene.Make("Music").Add<ImmortalScript>().gameObject; other ??= Scene.Make("Other"); });
		Application.LoadLevel("Level2");
		Scene.Run(1);
		Assert.True(music);
		Assert.False(other);
	}

	[Fact]
	public void G13_CutAwaySceneLoadsTheNextSceneAfterATenth()
	{
		Scene.Load("Title", () => Scene.Make("Cut").Add<CutAwayScene>());
		Scene.Run(1);
		Assert.Equal(0, Application.loadedLevel);
		Scene.Run(1);
		// Nothing is loaded after the first step; scene index 1 is loaded after the second.
		Assert.Equal(1, Application.loadedLevel);
	}

	[Fact]
	public void G13_BackToMenuQuitsOnEscape()
	{
		Scene.Load("Level1", () => Scene.Make("Back").Add<BackToMenu>());
		Scene.Run(1);
		Assert.False(Host.quitAsked);
		Host.Press("escape");
		Scene.Run(1);
		Assert.True(Host.quitAsked);
	}

	[Fact]
	public void G13_AxisTestShowsTheHorAxis()
	{
		TextMesh text = null;
		Scene.Load("Level1", () => { text = Scene.Make("Axis").Add<TextMesh>(); text.gameObject.Add<AXISTEST>(); });
		Input.axes["HOR"] = -0.5f;
		Scene.Run(1);
		// The text shows the HOR value formatted with float.ToString.
		Assert.Equal((-0.5f).ToString(), text.text);
	}

	[Fact]
	public void G13_ScoreScriptAddsChanges()
	{
		// theScore is static, so it is zeroed first.
		ScoreScript.theScore = 0;
		ScoreScript.ChangeScore(5);
		ScoreScript.ChangeScore(-2);
		Assert.Equal(3, ScoreScript.theScore);
	}

	[Fact]
	public void G13_CameraMoveDragsTheObjectUnderThePointerUntilReleased()
	{
		GameObject box = null;
		Scene.Load("Level1", () => { Scene.Camera(); (box = Scene.Make("Box", "Untagged", 2, 2)).Add<Collider>(); box.Add<CameraMove>(); });
		Input.mousePosition = new Vector3(2.3f, 2.2f, 0);
		Host.Press("Fire1");
		Scene.Run(1);
		Input.mousePosition = new Vector3(5.3f, 1.2f, 0);
		Scene.Run(1);
		// The press lands at offset (0.3,0.2) from the box centre. Moving the pointer to (5.3,1.2)
		// puts the box at (5,1), keeping that grab offset, and after release pointer moves no
		// longer drag it.
		Assert.Equal(new Vector3(5, 1, 0), box.transform.position);
		Host.Release("Fire1");
		Scene.Run(1);
		Input.mousePosition = new Vector3(0, 0, 0);
		Scene.Run(1);
		Assert.Equal(new Vector3(5, 1, 0), box.transform.position);
	}
}
