/*
 * Shows the saved Stars count, default 0, on this object's TextMesh.
 */
using System;
using UnityEngine;

[Serializable]
public class TxtStars : MonoBehaviour
{
    public void Start() => UpdateText();

    public void UpdateText() => (GetComponent(typeof(TextMesh)) as TextMesh).text = PlayerPrefs.GetInt("Stars", 0).ToString();
}
