/*
 * Drives a menu with world and level pages from touch swipes and the "HOR" axis. A horizontal
 * swipe or axis push moves focus between worlds, or moves curLvl through the current world's level
 * range on later pages. Each frame eases the button rows toward the focus. canChange gates input:
 * CycleChange turns it off for slcDelay after each axis step, and other code can also clear it.
 */
using System;
using System.Collections;
using UnityEngine;

[System.Serializable]
public class Touchinfo
{
	public Vector2 touchPosition;
	public bool swipeComplete;
	
	public float timeSwipeStarted;
}

[System.Serializable]
public class SwipeDrag : MonoBehaviour {

	/// <summary>
	/// swipeLength is the minimum horizontal travel and swipeVariant the maximum vertical drift,
	/// both in screen pixels.
	/// </summary>
	public int swipeLength;
	public int swipeVariant;
	public float timeToSwipe;
	public float[] space;
	public GameObject[] ref1;
	public GameObject[] ref2;
	private Touchinfo[] touchInfoArray;
	private int activeTouch = -1;
	public int count;
	public int maxCount;
	public int focus;
	public GameObject[] theObj;
	public GameObject[] worldSelectItems;
	public float smoothTime;
	private Vector3[] vel;
	public int theMax;
	public int theMin;
	public bool OUYA = true;
	public float slcDelay = 0.15f;
	public bool canChange;
	public GameObject slctThing;
	public GameObject[] worlds;
	public GameObject cam;
	public int curLvl;
	public int maxLvl;
	public int minLvl;

	public void Start () 
	{
		curLvl = 1;
		maxLvl = 6;
		minLvl = curLvl;
		CurrentAddSub(0);
		// Indexed by fingerId, so this allows only finger ids 0 to 4.
		touchInfoArray = new Touchinfo[5];
		space = new float[ref1.Length];
		vel = new Vector3[space.Length];
		maxCount = space.Length;
		for (int i = 0; i < space.Length; i++) 
		{
			// space[i] is the spacing for row i, measured between its two reference objects, and
			// sets how far each focus step moves that row.
			space[i] = Vector3.Distance(ref1[i].transform.position, ref2[i].transform.position);
        }
	}

    public void Update()
    {
        for (int t = 0; t < Input.touchCount; t++)
        {
            Touch touch = Input.GetTouch(t);
            // A finger whose Began phase was not seen has no entry yet, so the null check below
            // skips it.
            Touchinfo info = touchInfoArray[touch.fingerId];
            if (touch.phase == TouchPhase.Began)
            {
                info = touchInfoArray[touch.fingerId] = new Touchinfo();
                info.touchPosition = touch.position;
                info.timeSwipeStarted = Time.time;
                info.swipeComplete = false;
            }
            else if (touch.phase == TouchPhase.Moved && info != null && !info.swipeComplete && canChange)
            {
                float sideways = touch.position.x - info.touchPosition.x;
                // A touch swipe counts once per touch; after it fires, swipeComplete blocks
                // repeats until a new touch begins.
                if (Mathf.Abs(sideways) >= swipeLength && Mathf.Abs(touch.position.y - info.touchPosition.y) <= swipeVariant)
                    SwipeComplete(touch, sideways < 0 ? "Left" : "Right");
            }
        }
        if (OUYA)
        {
            // Pushing past ±0.19 moves the world focus on page 0 or the level on later pages, then
            // CycleChange blocks further steps for slcDelay.
            if (Input.GetAxis("HOR") > 0.19F)
            {
                if (count == 0)
                {
					if(canChange)
					{
                    	StartCoroutine(CycleChange());
                    	CurrentAddSub(1);
					}
                }
                if (count > 0)
                {
                    if (canChange)
                    {
                        StartCoroutine(CycleChange());
                        ChangeLevelSelect(1);
                    }
                }
            }
            else if (Input.GetAxis("HOR") < -0.19F)
            {
				if (count == 0)
                {
					if (canChange)
					{
						StartCoroutine(CycleChange());
						CurrentAddSub(-1);
					}
                }
                if (count > 0)
                {
                    if (canChange)
                    {
                        StartCoroutine(CycleChange());
                        ChangeLevelSelect(-1);
                    }
                }
            }
        }

		// Row i moves to x = -focus * space[i]. The row matching count rests at y 0 and the other
		// rows at y -20, and SmoothDamp eases them there over smoothTime.
		for (int i = 0; i < theObj.Length; i++) //this is to move the buttons depending on where you are
		{
			int pan = i == count ? 0 : 1;
			theObj[i].transform.position = Vector3.SmoothDamp(theObj[i].transform.position, new Vector3(-focus * space[i], pan * -20, theObj[i].transform.position.z), ref vel[i], smoothTime);
		}
	}

	public void SwipeComplete (Touch touch, string dir) 
	{
		Reset(touch);
			
		// A timeToSwipe of 0 means no time limit. A left swipe raises focus and a right swipe
		// lowers it.
		if (timeToSwipe == 0 || (timeToSwipe > 0 && Time.time - touchInfoArray[touch.fingerId].timeSwipeStarted <= timeToSwipe))
		{
			if (dir == "Left")
				CurrentAddSub(1);
			else if (dir == "Right")
				CurrentAddSub(-1);
		}
	}

	public void Reset (Touch touch)
	{
		activeTouch = touch.fingerId;
		touchInfoArray[touch.fingerId].swipeComplete = true;
	}

	public void CurrentAddSub (int chg)
	{
		focus += chg;
		// Wraps around: stepping past theMax goes to theMin, and stepping below theMin goes to
		// theMax.
		if(focus > theMax)
			focus = theMin;
		if(focus < theMin)
			focus = theMax;

		// On page 0 each world sets the camera's O target and its level range, for example world 1
		// gives levels 7 to 15 and starts at 7.
		if(count == 0 && OUYA)
		{
			cam.GetComponent<TitleScreen>().O = worlds[focus];
			switch (focus)
			{
			case 0:
				curLvl = 1;
				maxLvl = 6;
				minLvl = curLvl;
				break;
			case 1:
				curLvl = 7;
				maxLvl = 15;
				minLvl = curLvl;
				break;
			case 2:
				curLvl = 16;
				maxLvl = 24;
				minLvl = curLvl;
				break;
			case 3:
				curLvl = 25;
				maxLvl = 33;
				minLvl = curLvl;
				break;
			case 4:
				curLvl = 34;
				maxLvl = 42;
				minLvl = curLvl;
				break;
			}
			ChangeLevelSelect(0);
		}
	}

	public void SelectItems ()
	{
		if(worldSelectItems.Length > 0)
		{
			for(var i = 0; i < worldSelectItems.Length; i++)
			{
				worldSelectItems[i].SetActiveRecursively(!worldSelectItems[i].active);
			}
		}
	}

	/// <summary>
	/// Cycles the page index, toggles the world select items, and points the camera's A target at
	/// item 0 on page 0 or item 2 on later pages.
	/// </summary>
	public void ChangeCategory ()
	{
		count++;
		if(count >= theObj.Length)
			count = 0;
		ChangeLevelSelect(0);
		SelectItems();
		if (count == 0)
			cam.GetComponent<TitleScreen>().A = worldSelectItems[0];
		else if (count > 0)
			cam.GetComponent<TitleScreen>().A = worldSelectItems[2];
	}

	/// <summary>
	/// Runs synchronously up to the yield, so canChange is already false when StartCoroutine
	/// returns.
	/// </summary>
	public IEnumerator CycleChange ()
	{
		canChange = false;
		yield return new WaitForSeconds(slcDelay);
		canChange = true;
	}

	/// <summary>
	/// Does nothing with one row or fewer. curLvl wraps inside minLvl to maxLvl and is 1-based, so
	/// level 7 selects levels[6].
	/// </summary>
	public void ChangeLevelSelect (int chg)
	{
        if (theObj.Length > 1)
        {
            curLvl += chg;
            if (curLvl > maxLvl)
                curLvl = minLvl;
            if (curLvl < minLvl)
                curLvl = maxLvl;

			GameObject[] lvls = cam.GetComponent<ManageLevelSelect>().levels;
            slctThing.transform.position = lvls[curLvl - 1].transform.position;
            slctThing.transform.parent = lvls[curLvl - 1].transform;
			if (count > 0)
				cam.GetComponent<TitleScreen>().O = lvls[curLvl - 1];
        }
	}
}
