/*
 * Scrolls this renderer's main texture by adding fixed per-frame speeds to its stored offsets
 * every frame.
 */
using System;
using UnityEngine;

[Serializable]
public class TexturePannerDiffuse : MonoBehaviour
{
    public float scrollSpeedX;
    public float scrollSpeedY;
    public float offsetY;
    public float offsetX;

    public void Update()
    {
        offsetX += scrollSpeedX;
        offsetY += scrollSpeedY;
        renderer.material.mainTextureOffset = new Vector2(offsetX, offsetY);
    }
}
