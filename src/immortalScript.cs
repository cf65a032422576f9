/*
 * Keeps this GameObject alive when new scenes load.
 */
using UnityEngine;

[System.Serializable]
public class ImmortalScript : MonoBehaviour {
	public virtual void Awake ()
	{
		DontDestroyOnLoad(gameObject);
	}
}
