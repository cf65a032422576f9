/*
 * Test helpers that reset shared static game state, give Host a scene builder and a prefab
 * builder, and then step frames. Load must come first: it clears the statics and installs the
 * callback in which Make, Add, Player, Music and Camera build the scene. Run advances frames while
 * keeping the player grounded, and Prefab builds the popup children by name. Tests run one at a
 * time because all of them share these statics.
 */
using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Builds scenes as the host does: through Host's scene builder, so components wake after it returns.</summary>
static class Scene
{
	/// <summary>
	/// When true, Prefab creates CancelBtn before BuyBtn, so code that takes the popup's first
	/// child gets the cancel button; Load sets it back to false.
	/// </summary>
	public static bool cancelFirst;
	public static readonly string[] Scenes = { "Title", "Menu", "LevelSelect", "Shop", "Credits", "Level1", "Level2", "Level3", "Level4", "Level5", "Level6", "Level7" };

	public static void Load(string scene, Action build)
	{
		// These statics outlive a single test, so they are cleared before each scene is built.
		Host.Reset();
		cancelFirst = false;
		PlayerCols.levelOver = false;
		GameMenu.vertMov = Vector3.zero;
		SoundManager.inst = null;
		Host.scenes = Scenes;
		// The scene name is ignored, so every load runs the same build callback.
		Host.sceneBuilder = name => build();
		Host.prefabBuilder = Prefab;
		Host.Load(scene);
	}

	public static GameObject Make(string name, string tag = "Untagged", float x = 0, float y = 0, GameObject parent = null)
	{
		var g = new GameObject(name) { tag = tag };
		g.transform.position = new Vector3(x, y, 0);
		if (parent != null) g.transform.parent = parent.transform;
		return g;
	}

	public static T Add<T>(this GameObject g, Action<T> set = null) where T : Component
	{
		var c = g.AddComponent<T>();
		set?.Invoke(c);
		return c;
	}

	/// <summary>Frames, with the host standing for physics: the player is kept on flat ground at y 0.</summary>
	public static void Run(int frames, float seconds = 0.1f)
	{
		for (int i = 0; i < frames; i++)
		{
			var player = GameObject.FindGameObjectWithTag("Player");
			var controller = player ? player.GetComponent<CharacterController>() : null;
			if (controller)
			{
				var p = player.transform.position;
				// At or below 0 counts as grounded, and anything below is lifted back to 0; for
				// example, y -0.3 becomes grounded at y 0.
				controller.isGrounded = p.y <= 0;
				if (p.y < 0) player.transform.position = new Vector3(p.x, 0, p.z);
			}
			Host.Frame(seconds);
		}
	}

	/// <summary>
	/// Tolerance is 0.02 world units.
	/// </summary>
	public static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 0.02f, $"expected {expected}, got {actual}");

	/// <summary>
	/// Passes the other object's collider as the message argument.
	/// </summary>
	public static void Trigger(GameObject target, GameObject other, string message = "OnTriggerEnter") => target.SendMessage(message, other.collider);

	public static PlayerController Player()
	{
		var player = Make("Player", "Player");
		player.Add<CharacterController>();
		var sprite = Make("Sprite", "Untagged", 0, 0, player);
		sprite.Add<tk2dAnimatedSprite>(s => s.clipNames = new[] { "Idle", "Walk", "Jump", "Die" });
		return player.Add<PlayerController>(p => p.theSprite = sprite);
	}

	public static SoundManager Music()
	{
		var music = Make("MusicPlaya");
		music.Add<AudioSource>(a => a.isPlaying = true);
		music.Add<VarHolder>();
		music.Add<ImmortalScript>();
		// Each clip is named so that Played can list it.
		return music.Add<SoundManager>(s => (s.land, s.die, s.burn, s.breakWall, s.teleport) = (Clip("land"), Clip("die"), Clip("burn"), Clip("break"), Clip("teleport")));
	}

	static AudioClip Clip(string name) => new AudioClip { name = name };

	/// <summary>
	/// Joins the names of played clips with spaces, for example "land die".
	/// </summary>
	public static string Played(SoundManager sounds) => string.Join(" ", sounds.audio.played.ConvertAll(c => c.name));

	public static TitleScreen Camera()
	{
		var cam = Make("Main Camera", "MainCamera");
		cam.transform.position = new Vector3(0, 0, -10);
		cam.Add<UnityEngine.Camera>();
		cam.Add<AudioSource>();
		return cam.Add<TitleScreen>(t => t.redSpd = 0.01f);
	}

	static GameObject Prefab(string name)
	{
		var prefab = new GameObject(name);
		foreach (var child in name switch
		{
			"WinPopup" => new[] { "NextBtn", "QuitBtn", "ReplayBtn", "star1", "star2", "star3", "Banner", "txtStars", "txtTime", "txtTimeToBeat" },
			"PurchasePopup" => cancelFirst ? new[] { "CancelBtn", "BuyBtn" } : new[] { "BuyBtn", "CancelBtn" },
			"StarCur" => new[] { "txtStars" },
			"BannerCur" or "LevelCur" => new[] { "txtReqNum" },
			_ => new string[0],
		})
		{
			var part = Make(child, "Untagged", 0, 0, prefab);
			// Only children whose names start with "txt" get a TextMesh.
			if (child.StartsWith("txt")) part.Add<TextMesh>();
		}
		if (name == "PurchasePopup")
		{
			// Both buttons point popUp at the popup root; only the cancel button sets isCancel.
			prefab.transform.Find("BuyBtn").gameObject.Add<PurchaseButtons>(b => b.popUp = prefab);
			prefab.transform.Find("CancelBtn").gameObject.Add<PurchaseButtons>(b => (b.popUp, b.isCancel) = (prefab, true));
		}
		return prefab;
	}
}
