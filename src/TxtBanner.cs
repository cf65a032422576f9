/*
 * Shows on this TextMesh how many entries of the saved "Levels" int array equal 6.
 */
using System;
using UnityEngine;

[Serializable]
public class TxtBanner : MonoBehaviour
{
    public void Start() => UpdateText();

    public void UpdateText()
    {
        int banners = 0;
        int[] codes = PlayerPrefsX.GetIntArray("Levels");
        for (int i = 0; i < codes.Length; i++)
            if (codes[i] == 6)
                banners++;
        (GetComponent(typeof(TextMesh)) as TextMesh).text = banners.ToString();
    }
}
