// Plays the Unity player's part for one play-through: level select, Level1 played to the finish,
// then on to Level2. Scenes and prefabs are built from the real scripts through the stand-ins' Host.
using System;
using System.Linq;
using UnityEngine;

var levels = Enumerable.Range(1, 42).Select(n => "Level" + n);
// The menus take indexes 0 to 4, so Level1 is index 5 and Level42 is index 46 in the list that
// level names and numbers are resolved against.
Host.scenes = new[] { "Title", "MainMenu", "LevelSelect", "Shop", "Credits" }.Concat(levels).ToArray();
Host.sceneBuilder = name =>
{
	// LevelSelect also starts with "Level", so it has to be tested first or it would get a level's
	// objects; any other name builds nothing.
	if (name == "LevelSelect") BuildLevelSelect();
	else if (name.StartsWith("Level")) BuildLevel();
};
Host.prefabBuilder = name =>
{
	var prefab = new GameObject(name);
	// Every other prefab comes back as an empty object with just that name.
	if (name != "WinPopup") return prefab;
	foreach (var (button, type) in new[] { ("NextBtn", ButtonType.nextLvlButton), ("QuitBtn", ButtonType.menuButton), ("ReplayBtn", ButtonType.replayButton) })
	{
		// All three buttons get the same sceneString, LevelSelect; only btnType tells them apart.
		var menuButton = Make(button, "Button", 0, 0, prefab).AddComponent<MenuButtons>();
		menuButton.btnType = type;
		menuButton.sceneString = "LevelSelect";
	}
	foreach (var part in new[] { "star1", "star2", "star3", "Banner" }) Make(part, "Untagged", 0, 0, prefab);
	foreach (var text in new[] { "txtStars", "txtTime", "txtTimeToBeat" }) Make(text, "Untagged", 0, 0, prefab).AddComponent<TextMesh>();
	return prefab;
};

Host.Load("LevelSelect");
// Awake already ran inside Host.Load; Start and the first Updates run in these frames.
Frames(3);
var board = Camera.main.GetComponent<ManageLevelSelect>().levels;
Console.WriteLine("LevelSelect: stars " + Text(GameObject.Find("Currency").transform, "txtStars") + "; level buttons " + string.Join(" ", board.Select(b => b.name + (b.collider.enabled ? " open" : " locked"))));

// The camera maps a screen point to the world by adding its position (0, 0, -10), so this point
// lies over button 1 at x -3, y 0.
Input.mousePosition = board[0].transform.position;
// Input.down and Input.up are cleared at the end of every frame, so the press is seen as a
// button-down for this one frame and the release as a button-up for the next.
Host.Press("Fire1");
Frames(1);
Host.Release("Fire1");
Frames(60);
Console.WriteLine("Clicked button 1: loaded " + Application.loadedLevelName);

// Both axis names are set to full right and stay there until the loop ends.
Input.axes["Horizontal"] = Input.axes["HOR"] = 1;
// The loop stops after 120 frames (four seconds at 30 a second) or as soon as an active WinPopup
// exists.
for (int frame = 0; frame < 120 && !GameObject.Find("WinPopup"); frame++)
{
	if (frame == 10) Host.Press("Jump");
	if (frame == 11) Host.Release("Jump");
	Frames(1);
}
// After this, GetAxis returns 0 for both names during the next 60 frames.
Input.axes.Clear();
Frames(60);
var popUp = GameObject.Find("WinPopup").transform;
Console.WriteLine("Finish: the WinPopup shows time " + Text(popUp, "txtTime") + ", " + Text(popUp, "txtTimeToBeat")
	+ ", stars shown " + new[] { "star1", "star2", "star3" }.Count(s => popUp.Find(s).gameObject.active)
	+ (popUp.Find("Banner").gameObject.active ? ", banner shown" : ", no banner") + ", stars " + Text(popUp, "txtStars"));
Console.WriteLine("Saved: Stars " + PlayerPrefs.GetInt("Stars", 0) + ", Levels " + PlayerPrefs.GetString("Levels"));

Host.Press("O");
Frames(2);
Console.WriteLine("Pressed O: loaded " + Application.loadedLevelName);

// Transform.Find looks only at direct children, so the name must belong to a child of popUp.
static string Text(Transform popUp, string name) => popUp.Find(name).GetComponent<TextMesh>().text;

// One frame at 30 frames a second, with the host standing for physics: flat ground at y 0, and the
// triggers of PickUp and Finish sent when the player reaches them.
static void Frames(int count)
{
	for (int i = 0; i < count; i++)
	{
		var player = GameObject.FindGameObjectWithTag("Player");
		if (player)
		{
			var controller = player.GetComponent<CharacterController>();
			var position = player.transform.position;
			// The ground is at y 0: the player counts as grounded at or below it and is lifted
			// back onto it.
			controller.isGrounded = position.y <= 0;
			if (controller.isGrounded) player.transform.position = new Vector3(position.x, 0, position.z);
			foreach (var tag in new[] { "PickUp", "Finish" })
			{
				var trigger = GameObject.FindGameObjectWithTag(tag);
				// A trigger fires when the player is within half a unit across and within one unit
				// up or down; PickUp at x 3 fires once the player's x is between 2.5 and 3.5.
				if (trigger && trigger.collider.enabled && Math.Abs(trigger.transform.position.x - position.x) < 0.5f && Math.Abs(trigger.transform.position.y - position.y) < 1)
				{
					// Disabling the collider makes each trigger fire only once, because the check
					// above needs it enabled.
					trigger.collider.enabled = false;
					player.SendMessage("OnTriggerEnter", trigger.collider);
				}
			}
		}
		Host.Frame(1 / 30f);
	}
}

// The position is set before the parent, and the parent setter keeps the world position, so x and
// y are world coordinates: parts made at 0, 0 under button 1 stay at the origin, not at x -3.
static GameObject Make(string name, string tag = "Untagged", float x = 0, float y = 0, GameObject parent = null)
{
	var g = new GameObject(name) { tag = tag };
	g.transform.position = new Vector3(x, y, 0);
	if (parent != null) g.transform.parent = parent.transform;
	return g;
}

static GameObject MakeCamera()
{
	var cam = Make("Main Camera", "MainCamera");
	cam.transform.position = new Vector3(0, 0, -10);
	cam.AddComponent<Camera>();
	cam.AddComponent<AudioSource>().isPlaying = true;
	var title = cam.AddComponent<TitleScreen>();
	title.redSpd = 0.02f;
	title.blackTexture = new Texture2D();
	return cam;
}

static void BuildLevelSelect()
{
	var cam = MakeCamera();
	var select = cam.AddComponent<ManageLevelSelect>();
	select.lvlCode = new int[42];
	select.lvlCode[0] = 1;
	select.levels = Enumerable.Range(1, 6).Select(n =>
	{
		// Buttons 1 to 6 land at x -3, -1, 1, 3, 5 and 7, two units apart.
		var button = Make(n.ToString(), "Button", -5 + 2 * n, 0);
		button.AddComponent<Collider>();
		button.AddComponent<MenuButtons>().btnType = ButtonType.levelButton;
		button.AddComponent<tk2dSprite>().spriteNames = new[] { "button", "buttonLocked" };
		foreach (var part in new[] { "star1", "star2", "star3", "Banner" }) Make(part, "Untagged", 0, 0, button);
		Make("New Text", "Untagged", 0, 0, button).AddComponent<TextMesh>().text = n.ToString();
		return button;
	}).ToArray();

	var moving = Make("MovingButtons");
	var swipe = moving.AddComponent<SwipeDrag>();
	swipe.theObj = new[] { Make("Worlds", "Untagged", 0, 0, moving) };
	swipe.worlds = new[] { Make("World1", "Untagged", 0, 0, swipe.theObj[0]) };
	swipe.ref1 = new[] { Make("Ref1", "Untagged", 0, -30) };
	swipe.ref2 = new[] { Make("Ref2", "Untagged", 20, -30) };
	swipe.cam = cam;
	swipe.canChange = true;

	var music = Make("MusicPlaya");
	music.AddComponent<AudioSource>().isPlaying = true;
	music.AddComponent<VarHolder>();
	music.AddComponent<ImmortalScript>();
	var sounds = music.AddComponent<SoundManager>();
	(sounds.land, sounds.die, sounds.burn, sounds.breakWall, sounds.teleport) = (Clip("land"), Clip("die"), Clip("burn"), Clip("break"), Clip("teleport"));

	var currency = Make("Currency");
	var stars = Make("txtStars", "Untagged", 0, 0, currency);
	stars.AddComponent<TextMesh>();
	stars.AddComponent<TxtStars>();
}

static AudioClip Clip(string name) => new AudioClip { name = name };

static void BuildLevel()
{
	var cam = MakeCamera();
	var player = Make("Player", "Player");
	player.AddComponent<CharacterController>();
	var sprite = Make("Sprite", "Untagged", 0, 0, player);
	sprite.AddComponent<tk2dAnimatedSprite>().clipNames = new[] { "Idle", "Walk", "Jump", "Die" };
	player.AddComponent<PlayerController>().theSprite = sprite;
	var cols = player.AddComponent<PlayerCols>();
	cols.timeText = Make("Time", "Untagged", 0, 5, cam).AddComponent<TextMesh>();
	cols.cam = cam;
	cam.AddComponent<GameMenu>().player = player;
	Make("PickUp", "PickUp", 3, 0).AddComponent<Collider>();
	Make("Finish", "Finish", 8, 0).AddComponent<Collider>();
}
