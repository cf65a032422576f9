/*
 * Acts as a menu button that either steps managerThing's CurrentAddSub by +1 or -1, or, with
 * isWorld set, stands for a world. Unlocked worlds call ChangeCategory, while locked ones show a
 * star price marker and, if the player has enough Stars, a purchase popup. Unlock state is saved
 * in PlayerPrefs under the GameObject's name.
 */
using System;
using UnityEngine;

[Serializable]
public class WorldSelectButtons : MonoBehaviour
{
    public GameObject managerThing;
    public bool isRight;
    public bool isWorld;
    public bool unlocked;
    public int ammount;
    private GameObject starCur;

    public void Awake()
    {
        if (isWorld)
        {
            // Any positive saved value, or unlocked ticked in the Inspector, counts as unlocked.
            if (PlayerPrefs.GetInt(gameObject.name, 0) > 0 || unlocked)
                unlocked = true;
            if (!unlocked)
            {
                // The marker sits 1.5 left of and 1.8 below the button and is parented so it moves
                // with it, and Unlock destroys it.
                starCur = Instantiate(Resources.Load("StarCur", typeof(GameObject)), new Vector3((transform.position.x - 1.5f), (transform.position.y - 1.8f), transform.position.z), transform.rotation) as GameObject;
                (starCur.transform.FindChild("txtStars").GetComponent(typeof(TextMesh)) as TextMesh).text = ammount.ToString();
                starCur.transform.parent = gameObject.transform;
            }
        }
    }

    public void Use()
    {
        if (!isWorld)
        {
            if (isRight)
                managerThing.SendMessage("CurrentAddSub", 1);
            else
                managerThing.SendMessage("CurrentAddSub", -1);
        }
        else
        {
            if (unlocked)
                managerThing.SendMessage("ChangeCategory");
            else
            {
                int stars = PlayerPrefs.GetInt("Stars", 0);
                // With fewer stars than ammount nothing happens, but 5 stars against a price of 5
                // still opens the popup.
                if (stars >= ammount)
                {
                    GameObject pop = Instantiate(Resources.Load("PurchasePopup", typeof(GameObject)), new Vector3(transform.position.x, (transform.position.y - 0.25f), (transform.position.z + 1)), transform.rotation) as GameObject;
                    pop.transform.parent = gameObject.transform;
                    pop.transform.FindChild("BuyBtn").SendMessage("SetAmmount", ammount);
                    pop.transform.FindChild("BuyBtn").SendMessage("SetObj", gameObject);
                }
            }
        }
    }

    public void Unlock()
    {
        PlayerPrefs.SetInt(gameObject.name, 1);
        unlocked = true;
        if (starCur)
            Destroy(starCur);
        GameObject currency = GameObject.Find("Currency");
        // Refreshes every UpdateText receiver under Currency, such as TxtStars, and throws if no
        // active object has that name.
        currency.BroadcastMessage("UpdateText");
        // Relies on VarHolder.Awake having loaded starBigPar.
        Instantiate(VarHolder.starBigPar, new Vector3((transform.position.x + 3), transform.position.y, transform.position.z), transform.rotation);
    }
}
