/*
 * Plays clips on the AudioSource of the most recently awakened instance, reached through the
 * static inst. PlayDie stops the current track before two loud one-shots, and ResumeSong starts it
 * again.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SoundManager : MonoBehaviour 
{
	[System.NonSerialized]
	public static SoundManager inst;
    public AudioClip land;
    public AudioClip die;
    public AudioClip burn;
    public AudioClip breakWall;
    public AudioClip teleport;
 
	public void Awake ()
	{
		inst = this;
	}

	public void PlayLand ()
	{
		audio.PlayOneShot(land,0.5F);
	}

	public void PlayDie ()
	{
		audio.Stop();
		audio.PlayOneShot(die,2);
		audio.PlayOneShot(burn,2);
	}

	public void PlayBreakWall ()
	{
		audio.PlayOneShot(breakWall,0.5F);
	}

	public void PlayTeleport ()
	{
		audio.PlayOneShot(teleport,1);
	}

	public void ResumeSong ()
	{
		audio.Play();
	}
}
