/*
 * Represents one selectable hat. If the hat is owned or autoOwn is set, Use selects it by saving
 * its name under "CurHat". Otherwise Awake shows a requirement marker for unlockType, and Use
 * checks that requirement. Stars open a purchase popup, while banner and level requirements are
 * counted from the saved "Levels" codes and unlock the hat directly. Unlock stores ownership under
 * the hat's name, removes the marker, refreshes the Currency display and selects the hat.
 */
using UnityEngine;

[System.Serializable]
public class HatButton : MonoBehaviour {

	private bool canUse = false;
	public string hatName;
	public int unlockType;	// 0 = stars 1=banners 2 = lvls
	public int ammount;
	public bool autoOwn = false;
	private GameObject starCur;
	private GameObject bannerCur;
	private GameObject levelCur;

	public virtual void Awake () {
		// With no name set, the sprite's current definition name is used, and it also becomes the
		// PlayerPrefs key for ownership.
		if(string.IsNullOrEmpty(hatName))hatName = ((tk2dSprite)GetComponent(typeof(tk2dSprite))).GetCurrentSpriteDef().name;
		int haveIt;
		if(!autoOwn) haveIt = PlayerPrefs.GetInt(hatName, 0); else haveIt = 1;
		if(haveIt > 0 || autoOwn) canUse = true;
		else
		{
			if(unlockType == 0) // stars
			{
				starCur = (GameObject)Instantiate(Resources.Load("StarCur", typeof(GameObject)), new Vector3((transform.position.x-1.5f), (transform.position.y-1.8f), transform.position.z), transform.rotation);
				((TextMesh)starCur.transform.FindChild("txtStars").GetComponent(typeof(TextMesh))).text=ammount.ToString();
				starCur.transform.parent = gameObject.transform;
			}
			else if(unlockType == 1) // banners
			{
				bannerCur = (GameObject)Instantiate(Resources.Load("BannerCur", typeof(GameObject)), new Vector3(transform.position.x, (transform.position.y-3.3f), (transform.position.z-1)), transform.rotation);
				((TextMesh)bannerCur.transform.FindChild("txtReqNum").GetComponent(typeof(TextMesh))).text=ammount.ToString();
				bannerCur.transform.parent = gameObject.transform;
			}
			else if(unlockType == 2) // lvls
			{
				levelCur = (GameObject)Instantiate(Resources.Load("LevelCur", typeof(GameObject)), new Vector3(transform.position.x, (transform.position.y-3.3f), (transform.position.z-1)), transform.rotation);
				((TextMesh)levelCur.transform.FindChild("txtReqNum").GetComponent(typeof(TextMesh))).text=ammount.ToString();
				levelCur.transform.parent = gameObject.transform;
			}
		}
	}
	public virtual void Use ()
	{
		if(canUse)
		{
			PlayerPrefs.SetString("CurHat", hatName);
				// Blink and gooo
			Instantiate(VarHolder.starBigPar, new Vector3((transform.position.x+3), transform.position.y, transform.position.z), transform.rotation);
		}
		else
		{
			
			if(unlockType == 0)
			{
				// Stars are not taken here; the popup's BuyBtn receives the cost and this object.
				int stars = PlayerPrefs.GetInt("Stars", 0);
				if(stars >= ammount)
				{
					GameObject buy = (GameObject)Instantiate(Resources.Load("PurchasePopup", typeof(GameObject)), new Vector3(transform.position.x, (transform.position.y-0.25f), (transform.position.z+0.5f)), transform.rotation);
					buy.transform.parent = gameObject.transform;
					buy.transform.FindChild("BuyBtn").gameObject.SendMessage("SetAmmount", ammount);
					buy.transform.FindChild("BuyBtn").gameObject.SendMessage("SetObj", gameObject);
				}
			}
			else if(unlockType == 1)
			{
				int banners = 0;
				int[] lvlCodes = PlayerPrefsX.GetIntArray("Levels");
				for(int i = 0; i < lvlCodes.Length; i++)
				{
					// Code 6 is the banner state in level select, so this counts levels finished
					// with a banner.
					if(lvlCodes[i] == 6)
					{
						banners++;
					}
				}
				if(banners >= ammount)
				{
					Unlock();
				}	
			} // lvls
			else if(unlockType == 2)
			{
				int openLevels = 0;
				int[] lvlCodes = PlayerPrefsX.GetIntArray("Levels");
				for(int i = 0; i < lvlCodes.Length; i++)
				{
					// Any nonzero code means the level is open; for example, codes {1,2,0} count
					// as 2 open levels.
					if(lvlCodes[i] > 0)
					{
						openLevels++;
					}
				}
				if(openLevels >= ammount)
				{
					Unlock();
				}	
			}
		}
	}
	public virtual void Unlock ()
	{
		PlayerPrefs.SetInt(hatName, 1);
		canUse = true;
		// Awake creates at most one marker per hat, so one branch of this chain is enough.
		if(starCur)Destroy(starCur);
		else if(bannerCur)Destroy(bannerCur);
		else if(levelCur)Destroy(levelCur);
		GameObject currency = GameObject.Find("Currency");
		currency.BroadcastMessage("UpdateText");
		Use();
	}
}
