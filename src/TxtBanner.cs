using System;
using UnityEngine;

[Serializable]
public class TxtBanner : MonoBehaviour
{
    public void Start() => UpdateText();

    public void UpdateText()
    {
        // Counts saved level entries equal to 6, and shows that count.
        int amm = 0;
        int[] c = PlayerPrefsX.GetIntArray("Levels");
        for (int g = 0; g < c.Length; g++)
            if ((c[g] == 6))
                amm++;
        (GetComponent(typeof(TextMesh)) as TextMesh).text = amm.ToString();
    }
}
