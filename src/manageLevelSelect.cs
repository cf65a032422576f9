/*
 * Styles each level button from a saved progress code for that level, stored as the "Levels" int
 * array. On the first run nothing is saved, so the lvlCode values set in the inspector are written
 * and used; after that the saved codes replace them. Code 0 locks the button, 1 shows no stars, 2
 * to 5 show partial or full star sets, and 6 adds the banner.
 */
using UnityEngine;

[System.Serializable]
public class ManageLevelSelect : MonoBehaviour {

	public GameObject[] levels;
	public int[] lvlCode;

	public virtual void Start () {
		int[] savedCodes = PlayerPrefsX.GetIntArray("Levels");
		// An empty saved array marks the first run. lvlCode must have at least as many entries as
		// levels, because it is indexed by each button's position.
		if(savedCodes.Length<1)	PlayerPrefsX.SetIntArray("Levels", lvlCode);
		else lvlCode = savedCodes;

		for(int i = 0; i < levels.Length; i++)
		{
			// Codes above 6 or below 0 match no branch, leaving that button as it is in the scene.
			int code = lvlCode[i];
			// Locked levels also lose their collider, so raycasts can no longer hit them, and all
			// star and banner children are hidden.
			if(code == 0)	//lock that level
			{
				((tk2dSprite)levels[i].GetComponent(typeof(tk2dSprite))).spriteId = ((tk2dSprite)levels[i].GetComponent(typeof(tk2dSprite))).GetSpriteIdByName("buttonLocked");
				levels[i].transform.Find("New Text").gameObject.active = false;
				levels[i].collider.enabled = false;
				levels[i].transform.Find("star1").gameObject.active = false;
				levels[i].transform.Find("star2").gameObject.active = false;
				levels[i].transform.Find("star3").gameObject.active = false;
				levels[i].transform.Find("Banner").gameObject.SetActiveRecursively(false);
			}
			else if(code == 1)	// lvl = never played.
			{
				levels[i].transform.Find("star1").gameObject.active = false;
				levels[i].transform.Find("star2").gameObject.active = false;
				levels[i].transform.Find("star3").gameObject.active = false;
				levels[i].transform.Find("Banner").gameObject.SetActiveRecursively(false);
			}
			else if(code == 2)
			{
				levels[i].transform.Find("star1").gameObject.active = true;
				levels[i].transform.Find("star2").gameObject.active = false;
				levels[i].transform.Find("star3").gameObject.active = false;
				levels[i].transform.Find("Banner").gameObject.SetActiveRecursively(false);
			}
			else if(code == 3)
			{
				levels[i].transform.Find("star1").gameObject.active = true;
				levels[i].transform.Find("star2").gameObject.active = true;
				levels[i].transform.Find("star3").gameObject.active = false;
				levels[i].transform.Find("Banner").gameObject.SetActiveRecursively(false);
			}
			else if(code == 4)
			{
				levels[i].transform.Find("star1").gameObject.active = true;
				levels[i].transform.Find("star3").gameObject.active = true;
				levels[i].transform.Find("star2").gameObject.active = false;
				levels[i].transform.Find("Banner").gameObject.SetActiveRecursively(false);
			}
			else if(code == 5)	// All 3 but no banner
			{
				levels[i].transform.Find("star1").gameObject.active = true;
				levels[i].transform.Find("star2").gameObject.active = true;
				levels[i].transform.Find("star3").gameObject.active = true;
				levels[i].transform.Find("Banner").gameObject.SetActiveRecursively(false);
			}
			else if(code == 6)	// banner baby.
			{
				levels[i].transform.Find("star1").gameObject.active = true;
				levels[i].transform.Find("star2").gameObject.active = true;
				levels[i].transform.Find("star3").gameObject.active = true;
				levels[i].transform.Find("Banner").gameObject.SetActiveRecursively(true);
			}
		}
	}
}
