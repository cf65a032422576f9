/*
 * Checks menus, level select, the shop and saved data: button actions, level buttons drawn from
 * saved level codes, world and level stepping by axis, swipe and arrow, buying worlds and hats
 * with stars, the hat sprite, the currency counters and PlayerPrefsX storage. LevelSelect loads
 * the scene through BuildLevelSelect, which builds the camera, level buttons, worlds, SwipeDrag
 * and counters and stores the camera and SwipeDrag in static fields for the tests to read. Saved
 * state sits in PlayerPrefs under Levels, Stars, World2 and CurHat. Tests set these keys before
 * acting and read them afterwards.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// Reassigned by every BuildLevelSelect call, so they always refer to the most recently loaded
	/// level select.
	/// </summary>
	static TitleScreen cam;
	static SwipeDrag swipe;

	static void LevelSelect(int[] codes = null, System.Action more = null)
	{
		// codes seed lvlCode and more adds objects in the same callback; one Run step lets the
		// components start.
		Scene.Load("LevelSelect", () => { BuildLevelSelect(codes); more?.Invoke(); });
		Scene.Run(1);
	}

	/// <summary>Camera, fifteen level buttons (two worlds) in a level row, two worlds (the second for 5 stars) in a world row, Currency and the music.</summary>
	static void BuildLevelSelect(int[] codes = null)
	{
		cam = Scene.Camera();
		var moving = Scene.Make("MovingButtons");
		var rows = new[] { Scene.Make("WorldRow", "Untagged", 0, 0, moving), Scene.Make("LevelRow", "Untagged", 0, -20, moving) };
		// lvlCode is padded with zeros and cut to 15 entries, defaulting to {1}, so only level 1
		// is unlocked; {1,1,0,0,0,0} becomes those six values followed by nine zeros.
		cam.gameObject.Add<ManageLevelSelect>(m => (m.lvlCode, m.levels) = ((codes ?? new[] { 1 }).Concat(new int[15]).Take(15).ToArray(), Enumerable.Range(1, 15).Select(n =>
		{
			// Button n is named by its number and sits at x = 2n in the level row, so button 2 is
			// at (4,-20).
			var button = Scene.Make(n.ToString(), "Button", 2 * n, -20, rows[1]);
			button.Add<Collider>();
			// Sprite id 0 is the open button and id 1 the locked one, which the lock assertions
			// read through spriteId.
			button.Add<tk2dSprite>(s => s.spriteNames = new[] { "button", "buttonLocked" });
			button.Add<MenuButtons>(b => b.btnType = ButtonType.levelButton);
			foreach (var part in new[] { "star1", "star2", "star3", "Banner", "New Text" }) Scene.Make(part, "Untagged", 0, 0, button);
			return button;
		}).ToArray()));
		// World1 costs 0 and starts unlocked; World2 costs 5 stars and sits 10 units to the right.
		var worlds = new[] { 0, 5 }.Select((price, i) => Scene.Make("World" + (i + 1), "Button", 10 * i, 0, rows[0])
			.Add<WorldSelectButtons>(w => (w.isWorld, w.ammount, w.unlocked, w.managerThing) = (true, price, price == 0, moving)).gameObject).ToArray();
		var refs = new[] { Scene.Make("Ref1"), Scene.Make("Ref2", "Untagged", 10) };
		// With theMax 1 the stepping tests see focus wrap between worlds 0 and 1; swipeLength 3
		// rejects a swipe of 2 and accepts one of 4.
		swipe = moving.Add<SwipeDrag>(s => (s.theObj, s.worlds, s.ref1, s.ref2, s.cam, s.slctThing, s.worldSelectItems, s.theMax, s.canChange, s.swipeLength, s.swipeVariant, s.smoothTime) =
			(rows, worlds, new[] { refs[0], refs[0] }, new[] { refs[1], refs[1] }, cam.gameObject, Scene.Make("Marker"), new[] { Scene.Make("Item1"), Scene.Make("Item2"), Scene.Make("Item3") }, 1, true, 3, 1, 0.1f));
		var currency = Scene.Make("Currency");
		Scene.Make("txtStars", "Untagged", 0, 0, currency).Add<TextMesh>().gameObject.Add<TxtStars>();
		Scene.Make("txtBanner", "Untagged", 0, 0, currency).Add<TextMesh>().gameObject.Add<TxtBanner>();
		Scene.Music();
	}

	static string Text(string counter) => GameObject.Find("Currency").transform.Find(counter).GetComponent<TextMesh>().text;
	/// <summary>
	/// A missing final child gives null through ?., which the removal assertions rely on.
	/// </summary>
	static GameObject Part(GameObject g, params string[] path) => path.Aggregate(g.transform, (t, name) => t.Find(name))?.gameObject;
	/// <summary>
	/// sceneString is the button's own name, so Host.urlOpened reports which button fired.
	/// </summary>
	static GameObject UrlButton(string url, string tag = "Untagged") => Scene.Make(url, tag, 20, 20).Add<Collider>().gameObject.Add<MenuButtons>(b => (b.btnType, b.sceneString) = (ButtonType.urlButton, url)).gameObject;

	[Fact]
	public void M1_ClickOnAButtonRestoresTimeFadesToBlackWithTheMusicThenSendsUse()
	{
		LevelSelect(new[] { 1, 1, 0, 0, 0, 0 });
		Time.timeScale = 0;
		Input.mousePosition = new Vector3(4, -20, 0);
		Host.Press("Fire1");
		// The click on level 2 restores timeScale from 0 and starts fading the music; Level2 loads
		// only on the thirteenth step.
		Scene.Run(12);
		Assert.Equal(1, Time.timeScale);
		Assert.True(cam.audio.volume < 1);
		Assert.Equal("LevelSelect", Application.loadedLevelName);
		Scene.Run(1);
		Assert.Equal("Level2", Application.loadedLevelName);
	}

	[Fact]
	public void M1_TouchedToggleGamepadButtonsFadeInAndAndroidBack()
	{
		LevelSelect(more: () => { Input.multiTouchEnabled = true; UrlButton("toggle", "btnToggle"); (cam.U, cam.Y, cam.A) = (UrlButton("U"), UrlButton("Y"), UrlButton("A")); });
		Input.touches.Add(new Touch { position = new Vector2(20, 20), phase = TouchPhase.Began });
		Scene.Run(1);
		// The touch at (20,20) hits the btnToggle-tagged button.
		Assert.Equal("toggle", Host.urlOpened);
		Input.touches.Clear();
		foreach (var key in new[] { "u", "Y", "a" })
		{
			Host.Press(key);
			Scene.Run(1);
			// The u, Y and a keys each use the button in the camera's U, Y and A slot, whatever
			// the key's case.
			Assert.Equal(key.ToUpper(), Host.urlOpened);
		}
		Assert.True(cam.transIn);
		Scene.Run(30);
		Assert.False(cam.transIn);
		Application.platform = RuntimePlatform.Android;
		Host.Press("escape");
		Scene.Run(1);
		// On Android, escape asks to quit.
		Assert.True(Host.quitAsked);
	}

	[Fact]
	public void M2_QuitUrlPauseAndUnpauseButtons()
	{
		GameObject pause = null, unpause = null, quit = null;
		Scene.Load("Level1", () =>
		{
			pause = Scene.Make("Pause");
			Scene.Make("PauseScreen", "Untagged", 0, 0, pause);
			pause.Add<MenuButtons>(b => b.btnType = ButtonType.pauseButton);
			unpause = Scene.Make("Unpause").Add<MenuButtons>(b => b.btnType = ButtonType.unpause).gameObject;
			quit = Scene.Make("Quit").Add<MenuButtons>(b => b.btnType = ButtonType.quitButton).gameObject;
		});
		Scene.Run(1);
		var screen = Part(pause, "PauseScreen");
		Assert.False(screen.active);
		pause.SendMessage("Use");
		// Successive Use messages toggle the PauseScreen child together with timeScale 0 and 1.
		Assert.Equal((true, 0f), (screen.active, Time.timeScale));
		pause.SendMessage("Use");
		Assert.Equal((false, 1f), (screen.active, Time.timeScale));
		Time.timeScale = 0;
		unpause.SendMessage("Use");
		Assert.Equal(1, Time.timeScale);
		quit.SendMessage("Use");
		Assert.True(Host.quitAsked);
		UrlButton("http://example.org").SendMessage("Use");
		Assert.Equal("http://example.org", Host.urlOpened);
	}

	[Theory]
	[InlineData(ButtonType.levelButton, "Level3")]
	[InlineData(ButtonType.menuButton, "Shop")]
	[InlineData(ButtonType.replayButton, "Level2")]
	[InlineData(ButtonType.nextLvlButton, "Level3")]
	public void M2_LoadingButtonsLoadTheirScene(ButtonType type, string scene)
	{
		MenuButtons button = null;
		// The button is named 3 with sceneString Shop in Level2. A level button loads Level plus
		// its name, menu loads sceneString, replay reloads the current level, and next loads the
		// level after it.
		Scene.Load("Level2", () => button = Scene.Make("3").Add<MenuButtons>(b => (b.btnType, b.sceneString) = (type, "Shop")));
		var first = button;
		first.gameObject.SendMessage("Use");
		Scene.Run(1);
		Assert.Equal(scene, Application.loadedLevelName);
		Assert.False(first);
	}

	[Fact]
	public void M2_NextFromAWorldsLastLevelGoesToLevelSelectAndOnAWorld()
	{
		MenuButtons next = null;
		Scene.Load("Level6", () =>
		{
			// The callback runs on every load, so when Next leaves Level6 it rebuilds LevelSelect
			// instead.
			if (Application.loadedLevelName == "LevelSelect") BuildLevelSelect();
			else { Scene.Music(); next = Scene.Make("Next").Add<MenuButtons>(b => b.btnType = ButtonType.nextLvlButton); }
		});
		next.gameObject.SendMessage("Use");
		Scene.Run(2);
		Assert.Equal(("LevelSelect", 0), (Application.loadedLevelName, swipe.focus));
		Scene.Run(9);
		// LevelSelect opens on world 0 and focus moves to world 1 within nine more steps.
		Assert.Equal((1, swipe.worlds[1]), (swipe.focus, cam.O));
	}

	[Fact]
	public void M3_FirstRunSavesLvlCodeAsLevelsThenTheSavedCodesShow()
	{
		LevelSelect();
		Assert.Equal(cam.GetComponent<ManageLevelSelect>().lvlCode, PlayerPrefsX.GetIntArray("Levels"));
		PlayerPrefsX.SetIntArray("Levels", new[] { 6, 1 }.Concat(new int[13]).ToArray());
		Application.LoadLevel("LevelSelect");
		Scene.Run(2);
		var levels = cam.GetComponent<ManageLevelSelect>().levels;
		Assert.True(Part(levels[0], "Banner").active);
		// Once the saved {6,1,…} replaces lvlCode, level 1 shows the banner and level 2's collider
		// is enabled.
		Assert.True(levels[1].collider.enabled);
	}

	[Theory]
	[InlineData(0, "0000", true)]
	[InlineData(1, "0000", false)]
	[InlineData(2, "1000", false)]
	[InlineData(3, "1100", false)]
	[InlineData(4, "1010", false)]
	[InlineData(5, "1110", false)]
	[InlineData(6, "1111", false)]
	public void M3_EachButtonShowsLockedItsStarsOrTheBannerFromItsCode(int code, string shown, bool locked)
	{
		LevelSelect(new[] { code, 0, 0, 0, 0, 0 });
		var button = cam.GetComponent<ManageLevelSelect>().levels[0];
		// Code 0 is locked: collider off, sprite 1 and New Text hidden. Code 1 is open without
		// stars, 2 shows star1, 3 adds star2, 4 adds star3, 5 shows three stars and 6 also shows
		// the banner.
		Assert.Equal(shown, string.Concat(new[] { "star1", "star2", "star3", "Banner" }.Select(p => Part(button, p).active ? "1" : "0")));
		Assert.Equal((locked, locked ? 1 : 0, !locked), (!button.collider.enabled, button.GetComponent<tk2dSprite>().spriteId, Part(button, "New Text").active));
	}

	[Fact]
	public void M4_HorStepsTheWorldOncePerDelayWrappingAndTheArrowsStepIt()
	{
		LevelSelect();
		Input.axes["HOR"] = 1;
		Scene.Run(1);
		// One step of HOR 1 moves focus to world 1 and points O at it. Focus holds through two
		// more steps and then wraps to world 0, so moves are spaced by a delay.
		Assert.Equal((1, swipe.worlds[1]), (swipe.focus, cam.O));
		Scene.Run(2);
		Assert.Equal(1, swipe.focus);
		Scene.Run(1);
		Assert.Equal((0, swipe.worlds[0]), (swipe.focus, cam.O));
		Input.axes.Clear();
		// An arrow button wired to the SwipeDrag steps focus from 0, wrapping to 1.
		Scene.Make("Left").Add<WorldSelectButtons>(w => w.managerThing = swipe.gameObject).Use();
		Assert.Equal(1, swipe.focus);
	}

	static void Swipe(float sideways)
	{
		// The touch begins at (5,5) and moves up 0.5; a positive argument moves it left by that
		// amount.
		Input.touches.Add(new Touch { position = new Vector2(5, 5), phase = TouchPhase.Began });
		Scene.Run(1);
		Input.touches[0] = new Touch { position = new Vector2(5 - sideways, 5.5f), phase = TouchPhase.Moved };
		Scene.Run(1);
		Input.touches.Clear();
	}

	[Fact]
	public void M4_ASwipeLeftStepsTheWorldByOneAndAShortOneOrOneUnderThePopupDoesNot()
	{
		LevelSelect();
		Swipe(2);
		Assert.Equal(0, swipe.focus);
		Swipe(4);
		Assert.Equal(1, swipe.focus);
		PlayerPrefs.SetInt("Stars", 5);
		swipe.worlds[1].SendMessage("Use");
		// While World2's purchase popup is open, canChange is off and the swipe back is ignored.
		Swipe(-4);
		Assert.Equal(1, swipe.focus);
	}

	[Fact]
	public void M4_ChangeCategorySwapsRowsAndHorStepsTheLevelWrappingWithTheMarker()
	{
		LevelSelect();
		var levels = cam.GetComponent<ManageLevelSelect>().levels;
		swipe.ChangeCategory();
		// ChangeCategory switches to the level row (count 1), with O on level 1 and A on the third
		// world-select item.
		Assert.Equal((1, levels[0], swipe.worldSelectItems[2]), (swipe.count, cam.O, cam.A));
		Input.axes["HOR"] = -1;
		Scene.Run(1);
		// A leftward step from level 1 wraps to level 6, and the marker is moved under that
		// button.
		Assert.Equal((6, levels[5], levels[5].transform), (swipe.curLvl, cam.O, swipe.slctThing.transform.parent));
		Input.axes.Clear();
		Scene.Run(30);
		// After 30 steps the rows have traded places: the level row is near the origin and the
		// world row is at y -20.
		Scene.Near(Vector3.zero, swipe.theObj[1].transform.position);
		Scene.Near(new Vector3(0, -20, 0), swipe.theObj[0].transform.position);
	}

	[Fact]
	public void M5_BuyingALockedWorldSpendsStarsUnlocksItAndGivesTheButtonsBack()
	{
		LevelSelect();
		Scene.cancelFirst = true;
		var world = swipe.worlds[1];
		Assert.Equal("5", Part(world, "StarCur", "txtStars").GetComponent<TextMesh>().text);
		PlayerPrefs.SetInt("Stars", 4);
		world.SendMessage("Use");
		// With 4 stars, below the price of 5, Use opens no popup.
		Assert.Null(Part(world, "PurchasePopup"));
		PlayerPrefs.SetInt("Stars", 7);
		world.SendMessage("Use");
		// With 7 stars the popup opens, BuyBtn is placed in O and swiping stops.
		Assert.Equal((Part(world, "PurchasePopup", "BuyBtn"), false), (cam.O, swipe.canChange));
		Host.Press("O");
		Scene.Run(1);
		// Paying 5 of 7 leaves 2, stores World2 as 1 and refreshes the counter.
		Assert.Equal((2, 1, "2"), (PlayerPrefs.GetInt("Stars", 0), PlayerPrefs.GetInt("World2", 0), Text("txtStars")));
		Assert.Equal((null, null, swipe.worlds[0], null, true), (Part(world, "StarCur"), Part(world, "PurchasePopup"), cam.O, cam.A, swipe.canChange));
		world.SendMessage("Use");
		// Using an unlocked world switches to its level row.
		Assert.Equal(1, swipe.count);
	}

	[Fact]
	public void M5_CancelAndBuyingWithTooFewStarsCloseThePopupSpendingNothing()
	{
		LevelSelect();
		var world = swipe.worlds[1];
		PlayerPrefs.SetInt("Stars", 5);
		world.SendMessage("Use");
		Host.Press("a");
		Scene.Run(2);
		// Cancelling through the A key closes the popup, returns O to World1 and spends nothing.
		Assert.Equal((null, null, swipe.worlds[0], true, 5), (Part(world, "PurchasePopup"), cam.A, cam.O, swipe.canChange, PlayerPrefs.GetInt("Stars", 0)));
		world.SendMessage("Use");
		PlayerPrefs.SetInt("Stars", 4);
		Host.Press("O");
		Scene.Run(1);
		// If the stars drop below the price before confirming, O closes the popup without buying.
		Assert.Equal((null, 4, 0), (Part(world, "PurchasePopup"), PlayerPrefs.GetInt("Stars", 0), PlayerPrefs.GetInt("World2", 0)));
	}

	[Fact]
	public void M6_HatsShowTheirMarkersUnlockByTheirKindAndArePutOn()
	{
		// unlockType 0 costs stars, 1 needs banners and 2 needs levels, each by ammount; each
		// hat's marker shows that amount.
		HatButton Hat(string name, int kind, int amount) => Scene.Make(name, "Button", 30).Add<HatButton>(h => (h.hatName, h.unlockType, h.ammount) = (name, kind, amount));
		HatButton star = null, banner = null, level = null;
		LevelSelect(more: () =>
		{
			Scene.Make("Crown").Add<tk2dSprite>(s => s.spriteNames = new[] { "Crown" }).gameObject.Add<HatButton>(h => h.autoOwn = true);
			(star, banner, level) = (Hat("Cap", 0, 5), Hat("Bow", 1, 1), Hat("Fez", 2, 3));
		});
		Assert.Equal(new[] { "5", "1", "3" }, new[] { Part(star.gameObject, "StarCur", "txtStars"), Part(banner.gameObject, "BannerCur", "txtReqNum"), Part(level.gameObject, "LevelCur", "txtReqNum") }.Select(t => t.GetComponent<TextMesh>().text));
		GameObject.Find("Crown").SendMessage("Use");
		// autoOwn lets Crown be put on without paying.
		Assert.Equal("Crown", PlayerPrefs.GetString("CurHat"));
		banner.Use();
		level.Use();
		Assert.Equal("Crown", PlayerPrefs.GetString("CurHat"));
		PlayerPrefsX.SetIntArray("Levels", new[] { 6, 2, 1, 0, 0, 0 });
		banner.Use();
		// Once Levels holds {6,2,1,…}, Bow needing 1 and Fez needing 3 both go on, and Bow is
		// saved as owned.
		Assert.Equal(("Bow", 1), (PlayerPrefs.GetString("CurHat"), PlayerPrefs.GetInt("Bow", 0)));
		level.Use();
		Assert.Equal("Fez", PlayerPrefs.GetString("CurHat"));
		PlayerPrefs.SetInt("Stars", 5);
		star.Use();
		Host.Press("O");
		Scene.Run(1);
		// Buying Cap spends all 5 stars and puts it on; the requirement markers are then removed
		// from all three hats.
		Assert.Equal(("Cap", 0), (PlayerPrefs.GetString("CurHat"), PlayerPrefs.GetInt("Stars", 0)));
		Assert.Equal(new GameObject[3], new[] { Part(star.gameObject, "StarCur"), Part(banner.gameObject, "BannerCur"), Part(level.gameObject, "LevelCur") });
	}

	[Theory]
	[InlineData(null, 1)]
	[InlineData("Crown", 2)]
	public void M7_TheHatSpriteIsCurHatElseNoHat(string hat, int id)
	{
		tk2dSprite sprite = null;
		Scene.Load("Level1", () =>
		{
			if (hat != null) PlayerPrefs.SetString("CurHat", hat);
			sprite = Scene.Make("Hat").Add<tk2dSprite>(s => s.spriteNames = new[] { "Cap", "NoHat", "Crown" });
			Scene.Make("Player").Add<ManageUnlockables>(m => m.theHat = sprite);
		});
		Scene.Run(1);
		// With no CurHat saved the NoHat sprite, id 1, is shown; Crown gives id 2.
		Assert.Equal(id, sprite.spriteId);
	}

	[Fact]
	public void M8_CountersShowTheStarTotalAndTheLevelsAtSix()
	{
		LevelSelect(new[] { 6, 6, 5, 1, 0, 0 });
		// txtStars shows the Stars pref, 0 here, and txtBanner counts the levels at code 6, two of
		// them.
		Assert.Equal(("0", "2"), (Text("txtStars"), Text("txtBanner")));
		PlayerPrefs.SetInt("Stars", 9);
		// UpdateText makes the counters reread Stars after it changes to 9.
		GameObject.Find("Currency").BroadcastMessage("UpdateText");
		Assert.Equal("9", Text("txtStars"));
	}

	[Fact]
	public void M9_ArraysAndVectorsComeBackAsSavedWithDefaultsWhenMissing()
	{
		// Clearing the store first ensures the "n" keys are really missing.
		Host.Reset();
		PlayerPrefsX.SetIntArray("i", new[] { 2, 1, 0 });
		PlayerPrefsX.SetFloatArray("f", new[] { 1.5f, -2 });
		PlayerPrefsX.SetStringArray("s", new[] { "a", "b" });
		PlayerPrefsX.SetVector3("v", new Vector3(1, 2, 3));
		Assert.Equal("2|1|0", PlayerPrefs.GetString("i"));
		// Int arrays are stored as a |-separated string; a saved value wins over the default and
		// length arguments.
		Assert.Equal(new[] { 2, 1, 0 }, PlayerPrefsX.GetIntArray("i", 9, 5));
		Assert.Equal(new[] { 1.5f, -2 }, PlayerPrefsX.GetFloatArray("f"));
		Assert.Equal(new[] { "a", "b" }, PlayerPrefsX.GetStringArray("s"));
		Assert.Equal(new Vector3(1, 2, 3), PlayerPrefsX.GetVector3("v"));
		// A missing key gives the default repeated to the requested length.
		Assert.Equal(new[] { 9, 9 }, PlayerPrefsX.GetIntArray("n", 9, 2));
		Assert.Equal(new[] { 0.5f }, PlayerPrefsX.GetFloatArray("n", 0.5f, 1));
		Assert.Equal(new[] { "x" }, PlayerPrefsX.GetStringArray("n", "x", 1));
		Assert.Equal(Vector3.zero, PlayerPrefsX.GetVector3("n"));
		// An empty array is not stored and the call returns false.
		Assert.False(PlayerPrefsX.SetIntArray("e", new int[0]));
		Assert.False(PlayerPrefs.HasKey("e"));
	}
}
