/*
 * Runs one action, chosen by btnType, when Use is called: quitting, opening a URL, loading a
 * scene, toggling pause, replaying, or advancing a level.
 */
using UnityEngine;

[System.Serializable]
public class MenuButtons : MonoBehaviour {
	public ButtonType btnType;
	public GameObject theObj;
	public string sceneString;
	private bool canWork;


	public virtual void Start ()
	{
		// A pause button keeps its PauseScreen child hidden until the first toggle.
		if(btnType == ButtonType.pauseButton)
		{
			transform.FindChild("PauseScreen").gameObject.SetActiveRecursively(false);
		}
	}
	public virtual void Use ()
	{
		if(btnType == ButtonType.quitButton)
		{
			Application.Quit();
		}
		else if(btnType == ButtonType.urlButton)
			Application.OpenURL(sceneString);
		else if(btnType == ButtonType.levelButton)
		{
			// Assume levels are named "levelnumber"
			Application.LoadLevel("Level" + gameObject.name);
		}	
		else if(btnType == ButtonType.menuButton)
			Application.LoadLevel(sceneString);
		else if(btnType == ButtonType.pauseButton)
		{
			// Pause state is read from the time scale itself rather than from a flag. Each use
			// switches between a hidden screen with time 1 and a shown screen with time 0.
			if(Time.timeScale > 0.5f)
			{
				transform.FindChild("PauseScreen").gameObject.SetActiveRecursively(true);
				Time.timeScale = 0;
			}
			else
			{
				transform.FindChild("PauseScreen").gameObject.SetActiveRecursively(false);
				Time.timeScale = 1;
			}
		}
		else if(btnType == ButtonType.replayButton)
			Application.LoadLevel(Application.loadedLevel);
		else if(btnType == ButtonType.nextLvlButton)
		{
			// if they just finished a world we want to let them start again at the beginning.
			if(Application.loadedLevelName == "Level6" || Application.loadedLevelName == "Level15" || Application.loadedLevelName == "Level24" || Application.loadedLevelName == "Level33")	// lvls 6, 15, 24, 33.
			{
				// After the last level of a world, tells the MusicPlaya object which world comes
				// next (wrapping from the fourth back to 0) and returns to level select. Other
				// levels load the next build index.
				theObj = GameObject.Find("MusicPlaya");
				int nextWorld = 0;
				string levelName = Application.loadedLevelName;
				if(levelName == "Level6")
				{
					nextWorld = 1;
				}
				else if(levelName == "Level15")
				{
					nextWorld = 2;
				}
				else if(levelName == "Level24")
				{
					nextWorld = 3;
				}
				else if(levelName == "Level33")
				{
					nextWorld = 0;
				}
				theObj.SendMessage("ToNextWorld", nextWorld);
				Application.LoadLevel("LevelSelect");
			}
			else Application.LoadLevel(Application.loadedLevel+1);
		}
		else if(btnType == ButtonType.unpause)
		{
			Time.timeScale = 1;
		}
	}
}
