/*
 * Sets theHat's sprite to the hat name saved under "CurHat", or to "NoHat" if none is saved.
 */
using UnityEngine;

[System.Serializable]
public class ManageUnlockables : MonoBehaviour {

	public tk2dSprite theHat;

	public virtual void Start () {
		string hat = PlayerPrefs.GetString("CurHat", "NoHat");
		theHat.spriteId = theHat.GetSpriteIdByName(hat);
	}
}
