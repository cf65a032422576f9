using UnityEngine;

[System.Serializable]
public class MenuButtons : MonoBehaviour {
	public ButtonType btnType;
	public GameObject theObj;
	public string sceneString;
	private bool canWork;


	public MenuButtons () {}
	public virtual void Start ()
	{
		// The pause screen child starts hidden; Use toggles it.
		if(btnType == ButtonType.pauseButton)
		{
			transform.FindChild("PauseScreen").gameObject.SetActiveRecursively(false);
		}
	}
	public virtual void Use ()
	{
		ButtonType type;
		type = btnType;
		if(type == ButtonType.quitButton)
		{
			Application.Quit();
		}
		else if(type == ButtonType.urlButton)
			Application.OpenURL(sceneString);
		else if(type == ButtonType.levelButton)
		{
			string buttonObj = gameObject.name;
			// Assume levels are named "levelnumber"
			Application.LoadLevel(("Level" + buttonObj));
		}	
		else if(type == ButtonType.menuButton)
			Application.LoadLevel(sceneString);
		else if(type == ButtonType.pauseButton)
		{
			// Pause toggles on timeScale, so any other code that sets timeScale also changes what
			// this button does next.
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
		else if(type == ButtonType.replayButton)
			Application.LoadLevel(Application.loadedLevel);
		else if(type == ButtonType.nextLvlButton)
		{
			// if they just finished a world we want to let them start again at the beginning.
			if(Application.loadedLevelName == "Level6" || Application.loadedLevelName == "Level15" || Application.loadedLevelName == "Level24" || Application.loadedLevelName == "Level33")	// lvls 6, 15, 24, 33.
			{
				theObj = GameObject.Find("MusicPlaya");
				int para;
				para = default(int);
				string levelName;
				levelName = Application.loadedLevelName;
				if(levelName == "Level6")
				{
					para = 1;
				}
				else if(levelName == "Level15")
				{
					para = 2;
				}
				else if(levelName == "Level24")
				{
					para = 3;
				}
				else if(levelName == "Level33")
				{
					para = 0;
				}
				theObj.SendMessage("ToNextWorld", para);
				Application.LoadLevel("LevelSelect");
			}
			else Application.LoadLevel(Application.loadedLevel+1);
		}
		else if(type == ButtonType.unpause)
		{
			Time.timeScale = 1;
		}
	}
}
