/*
 * Flips the object to face the horizontal input: positive input restores the x scale saved in
 * Awake, negative input negates it, and zero input keeps the current facing.
 */
using System;
using UnityEngine;

[System.Serializable]
public class RotatePlayer : MonoBehaviour {

	public bool faceRight;

	private float xScale;

	public void Awake ()
	{
		faceRight = true;
		xScale = gameObject.transform.localScale.x;
	}

	public void FixedUpdate () 
	{
		if (Input.GetAxis("Horizontal") > 0)
		{
			faceRight = true;
			Vector3 v = gameObject.transform.localScale;
			v.x = xScale;
			gameObject.transform.localScale = v;
		}

		if (Input.GetAxis("Horizontal") < 0)
		{
			faceRight = false;
			Vector3 v = gameObject.transform.localScale;
			v.x = -xScale;
			gameObject.transform.localScale = v;
		}
	}
}
