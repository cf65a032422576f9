/*
 * Waits a tenth of a second, then loads the next scene in build order.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class CutAwayScene : MonoBehaviour {

	public virtual System.Collections.IEnumerator Start ()
	{
		yield return new WaitForSeconds(0.1f);
		Application.LoadLevel(Application.loadedLevel+1);	
	}
}
