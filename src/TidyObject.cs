/*
 * Destroys its own GameObject life seconds after it wakes.
 */
using System;
using UnityEngine;

[Serializable]
public class TidyObject : MonoBehaviour
{
    public float life;

    public void Awake() => Destroy(gameObject, life);
}
