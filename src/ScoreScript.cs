/*
 * Holds one static score that ChangeScore shifts by signed deltas.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ScoreScript : MonoBehaviour {

	[System.NonSerialized]
	public static int theScore;
	
	public static void ChangeScore (int chg)
	{
		theScore = theScore + chg;
	}
}
