/*
 * Quits the application whenever Escape is pressed, checked once per frame.
 */
using UnityEngine;

[System.Serializable]
public class BackToMenu : MonoBehaviour {

	public virtual void Update ()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			Application.Quit();
		}
	}
}
