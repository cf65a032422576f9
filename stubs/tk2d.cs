// Stand-in for 2D Toolkit's sprites, which can't be had here: a sprite holds its collection's
// sprite names, set by the scene; an animated sprite holds its clip names. Nothing is drawn.
using System;
using UnityEngine;

public class tk2dSpriteDefinition
{
	public string name;
}

public class tk2dSpriteAnimationClip
{
	public string name;
}

public class tk2dBaseSprite : MonoBehaviour
{
	public string[] spriteNames = { };
	public int spriteId;

	public int GetSpriteIdByName(string name) => Array.IndexOf(spriteNames, name);
	public tk2dSpriteDefinition GetCurrentSpriteDef() => new tk2dSpriteDefinition { name = spriteNames[spriteId] };
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dAnimatedSprite : tk2dSprite
{
	public string[] clipNames = { };
	string playing;

	/// <summary>The first clip until Play names another.</summary>
	public tk2dSpriteAnimationClip CurrentClip => new tk2dSpriteAnimationClip { name = playing ?? clipNames[0] };
	public void Play(string name) => playing = name;
}
