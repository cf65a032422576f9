/*
 * Times the player's run and reacts to trigger hits. A "Death" hit plays the death sounds and
 * reloads the scene after three seconds, a "Finish" hit saves progress and shows the win popup,
 * and a "PickUp" hit sets the star3 flag. The static levelOver flag is shared by every instance
 * and gates the timer. WinScreen calls AwardStars before its first yield, because AwardStars sets
 * the star2 and banner flags that the popup reads. Results are saved to the PlayerPrefs "Stars"
 * count and the "Levels" array.
 */
using System;
using System.Collections;
using UnityEngine;

[System.Serializable]
public class PlayerCols : MonoBehaviour
{

	/// <summary>
	/// Static, so every instance and other classes see the same value; Start sets it true, so the
	/// timer stays stopped until something sets it false.
	/// </summary>
	[System.NonSerialized]
	public static bool levelOver;

	public TextMesh timeText;
	public float timeTaken;
	public GameObject cam;

	private bool star2;
	private bool star3;
	private bool banner;
	private float startDelay;

	private GameObject starP;
	
	public void Start()
	{
		starP = VarHolder.starPar;
		levelOver = true;
		star2 = false;
		star3 = false;
		banner = false;
	}
	
	public void Update()
	{
		if (!levelOver)
		{
			// startDelay holds the clock reading from the last frame in which levelOver was true,
			// so timing starts when the flag turns false.
			timeTaken = Time.timeSinceLevelLoad - startDelay;

			float mins = Mathf.Floor(timeTaken / 60);
			float secs = Mathf.Floor(timeTaken % 60);
			// For timeTaken 75.37: mins 1, secs 15, frac floor(753.7)=753, then 753 % 10 = 3,
			// which shows "1:15:3".
			float frac = Mathf.Floor(timeTaken * 10);

			frac %= 10;

			timeText.text = String.Format("{0:0}:{1:00}:{2:0}", mins, secs, frac);
		}
		else
		{
			startDelay = Time.timeSinceLevelLoad;
		}
	}

	public void OnTriggerEnter (Collider col)
	{
		if (col.tag == "Death")
		{
			// Gravity is zeroed through SendMessage to components on this object. levelOver then
			// stops the timer before the reload is scheduled.
			SendMessage("ChangeGravity", 0f);
			if(SoundManager.inst)
				SoundManager.inst.PlayDie();
			levelOver = true;
			StartCoroutine(ResetLevel());
		}

		// Finish does not set levelOver here; WinScreen sets it before its first yield, which also
		// freezes timeTaken.
		if (col.tag == "Finish")
		{
			SendMessage("ChangeGravity", 0f);
			StartCoroutine(WinScreen());
		}

		if (col.tag == "PickUp")
		{
			Instantiate (starP, col.transform.position, transform.rotation);
			star3 = true;
			Destroy(col.gameObject);
		}
	}

	public IEnumerator ResetLevel ()
	{
		yield return new WaitForSeconds(3);
		
		if(SoundManager.inst)
			SoundManager.inst.ResumeSong();
		Application.LoadLevel(Application.loadedLevel);
	}

	public IEnumerator WinScreen ()
	{
		// starPlus starts at 1 for finishing; the saved total is read before any stars are added.
		int starPlus = 1;
		int curStars = PlayerPrefs.GetInt("Stars", 0);
		levelOver = true;
		AwardStars();
		yield return new WaitForSeconds(1);
		GameObject popUp = (GameObject)Instantiate(Resources.Load("WinPopup", typeof(GameObject)), new Vector3(transform.position.x, transform.position.y + 0.86f, transform.position.z - 6), transform.rotation);
		// Gives the popup's Next, Quit and Replay buttons to the camera's TitleScreen as its O, A
		// and U targets.
		TitleScreen cComp = cam.GetComponent<TitleScreen>();
		cComp.O = popUp.transform.Find("NextBtn").gameObject;
		cComp.A = popUp.transform.Find("QuitBtn").gameObject;
		cComp.U = popUp.transform.Find("ReplayBtn").gameObject;

		GameObject star1go = popUp.transform.Find("star1").gameObject;
		GameObject star2go = popUp.transform.Find("star2").gameObject;
		GameObject star3go = popUp.transform.Find("star3").gameObject;
		TextMesh txtStars = popUp.transform.Find("txtStars").GetComponent<TextMesh>();
		txtStars.text = curStars.ToString();
		star1go.active = star2go.active = star3go.active = false;
		popUp.transform.Find("Banner").gameObject.SetActiveRecursively(false);

		int mins = (int)(timeTaken / 60);
		int secs = (int)(timeTaken % 60);
		int frac = (int)(timeTaken * 10F);
		frac %= 10;
		popUp.transform.Find("txtTime").GetComponent<TextMesh>().text = String.Format("{0:0}:{1:00}:{2:0}", mins, secs, frac);

		// Scene index minus 5 indexes both VarHolder.times and the Levels array, so scene 5 maps
		// to entry 0.
		int lvl = Application.loadedLevel - 5;
		TextMesh txtAwardTime = popUp.transform.Find("txtTimeToBeat").GetComponent<TextMesh>();
		float awardTime = Convert.ToSingle(VarHolder.times[lvl]);
		// Shows only whole seconds and the tenths; minutes are always printed as 0. For 12.4:
		// aSecs 12 and aFrac 4, which shows "Award: 0:12:4".
		int aSecs = (int)awardTime;
		float aFrac = awardTime;
		aFrac -= aSecs;
		aFrac *= 10;
		txtAwardTime.text = String.Format("Award: {0:0}:{1:00}:{2:0}", 0, aSecs, aFrac);

		// Each earned star appears 0.2 s after the previous one, with a particle burst.
		yield return new WaitForSeconds(0.2f);
		star1go.active = true;
		Instantiate (starP, star1go.transform.position, transform.rotation);

		if (star2)
		{
			yield return new WaitForSeconds(0.2f);
			star2go.active = true;
			Instantiate (starP, star2go.transform.position, transform.rotation);
			starPlus++;
		}

		if (star3)
		{
			yield return new WaitForSeconds(0.2f);
			star3go.active = true;
			Instantiate (starP, star3go.transform.position, transform.rotation);
			starPlus++;
		}

		if (banner)
		{
			yield return new WaitForSeconds(0.2f);
			popUp.transform.Find("Banner").gameObject.SetActiveRecursively(true);
		}

		// The total is saved only after every reveal step, so stopping the coroutine early leaves
		// "Stars" unchanged.
		curStars += starPlus;
		txtStars.text = curStars.ToString();
		PlayerPrefs.SetInt("Stars", curStars);
	}

	public void NextLevel ()
	{
		int nxtLvl = Application.loadedLevel + 1;
		Application.LoadLevel(nxtLvl);
	}
	
	public void AwardStars ()
	{
		// Each level keeps a code: 2 finished, 3 time beaten, 4 pickup taken, 5 for a new time or
		// pickup that completes a saved 4 or 3, and 6 for both in one run. For time 20 against 25
		// without a pickup, the code is 3; if 4 was already saved, it becomes 5. A saved code only
		// ever rises.
		int[] arr = PlayerPrefsX.GetIntArray("Levels");
		int lvl = Application.loadedLevel - 5;
		float awardTime = Convert.ToSingle(VarHolder.times[lvl]);
		int savedCode = arr[lvl];
		int code = 2;
		
		if (timeTaken < awardTime)
		{
			star2 = true;
			code = 3;
		}
		else if(star3)
			code = 4;
		if((savedCode == 3 && star3) || (savedCode == 4 && star2))
			code = 5;
		if(star2 && star3)
		{
			banner = true;
			code = 6;
		}

		if(code > savedCode)
			arr[lvl] = code;
		
		//unlocks next level
		if(arr[lvl + 1] == 0)
			arr[lvl + 1] = 1;

		PlayerPrefsX.SetIntArray("Levels", arr);
	}
}
