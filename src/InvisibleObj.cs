using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class InvisibleObj : MonoBehaviour
{
	public InvisibleObj()
	{
	}

	public virtual void Awake()
	{
		// Awake runs before the first rendered frame, so it never shows.
		this.renderer.enabled = false;
	}

	public virtual void Update()
	{
	}

	public virtual void Main()
	{
	}
}
