/*
 * Writes the "HOR" axis value into this object's TextMesh each frame.
 */
using UnityEngine;

[System.Serializable]
public class AXISTEST : MonoBehaviour {

	public virtual void Update ()
	{
		((TextMesh)GetComponent(typeof(TextMesh))).text = Input.GetAxis("HOR").ToString();
	}
}
