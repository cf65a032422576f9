using System;
using System.Collections;
using UnityEngine;

[System.Serializable]
public class PurchaseButtons : MonoBehaviour {

	public GameObject popUp;
	public int ammount;
	public bool isCancel;
	public GameObject theObj;
	public TitleScreen cComp;
	public GameObject sdObj;

	private GameObject APrev;
	private GameObject OPrev;

	/// <summary>
	/// Saves the camera's A/O targets and disables swiping. ResetButtons restores the one this
	/// button took, and both paths of Use call it on both buttons before the popup is destroyed.
	/// </summary>
	public void Awake ()
	{
		cComp = GameObject.Find("Main Camera").GetComponent<TitleScreen>();
		sdObj = GameObject.Find("MovingButtons");
		sdObj.GetComponent<SwipeDrag>().canChange = false;
		APrev = cComp.A;
		OPrev = cComp.O;

		if(isCancel)
			cComp.A = gameObject;
		else
			cComp.O = gameObject;
	}

	public IEnumerator Use ()
	{
		if(isCancel)
		{
			popUp.BroadcastMessage("ResetButtons");
			yield return null;
			Destroy(popUp);
		}
		else
		{
			popUp.BroadcastMessage("ResetButtons");
			int stars = PlayerPrefs.GetInt("Stars", 0);
			// With too few stars nothing is spent or unlocked, but the popup still closes.
			if(stars >= ammount)
			{
				stars -= ammount;
				PlayerPrefs.SetInt("Stars", stars);
				theObj.SendMessage("Unlock");
			}
			Destroy(popUp);
		}
	}

	public void SetAmmount (int num)
	{
		ammount = num;
	}

	public void SetObj (GameObject gObj)
	{
		theObj = gObj;
	}

	public void ResetButtons ()
	{
		if(isCancel)
			cComp.A = APrev;
		else
			cComp.O = OPrev;
		sdObj.GetComponent<SwipeDrag>().canChange = true;
	}
}
