/*
 * Hides this object's renderer at Awake, before its first rendered frame.
 */
using System;
using UnityEngine;

[Serializable]
public class InvisibleObj : MonoBehaviour
{
	public virtual void Awake()
	{
		this.renderer.enabled = false;
	}

	public virtual void Update()
	{
	}
}
