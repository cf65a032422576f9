using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Builds scenes as the host does: through Host's scene builder, so components wake after it returns.</summary>
static class Scene
{
	public static readonly string[] Scenes = { "Title", "Menu", "LevelSelect", "Shop", "Credits", "Level1", "Level2", "Level3", "Level4", "Level5", "Level6", "Level7" };

	public static void Load(string scene, Action build, Func<string, GameObject> prefabs = null)
	{
		Host.Reset();
		PlayerCols.levelOver = false;
		GameMenu.vertMov = Vector3.zero;
		SoundManager.inst = null;
		Host.scenes = Scenes;
		Host.sceneBuilder = name => build();
		Host.prefabBuilder = prefabs ?? (name => new GameObject(name));
		Host.Load(scene);
	}

	public static GameObject Make(string name, string tag = "Untagged", float x = 0, float y = 0, GameObject parent = null)
	{
		var g = new GameObject(name) { tag = tag };
		g.transform.position = new Vector3(x, y, 0);
		if (parent != null) g.transform.parent = parent.transform;
		return g;
	}

	public static void Run(int frames, float seconds = 0.1f)
	{
		for (int i = 0; i < frames; i++) Host.Frame(seconds);
	}
}
