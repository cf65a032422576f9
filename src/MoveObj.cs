/*
 * Moves by dir each physics step while the level runs; optionally destroyed after life seconds.
 */
using UnityEngine;

[System.Serializable]
 public class MoveObj : MonoBehaviour {
	public bool dies;
	public float life;
 	public Vector3 dir;

	public virtual void Awake ()
	{
		if(dies)
		{
			Destroy(gameObject, life);
		}
	}
	public virtual void FixedUpdate ()
	{
		if(!PlayerCols.levelOver)
			gameObject.transform.Translate(dir);
	}
}
