// Part of the NGUI stand-in: UISprite, UIAtlas and UISpriteData.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class UISpriteData
{
    public string name = "Sprite";
    public int width;
    public int height;
    public int paddingLeft;
    public int paddingRight;
    public int paddingTop;
    public int paddingBottom;
}

public class UIAtlas : MonoBehaviour
{
    public List<UISpriteData> spriteList = new List<UISpriteData>();

    public UISpriteData GetSprite(string name)
    {
        if (string.IsNullOrEmpty(name)) return null;
        foreach (UISpriteData sd in spriteList)
            if (sd != null && sd.name == name) return sd;
        return null;
    }
}

public class UISprite : UIWidget
{
    [SerializeField] UIAtlas mAtlas;
    [SerializeField] string mSpriteName = string.Empty;
    [SerializeField] float mFillAmount = 1f;

    public string spriteName
    {
        get { return mSpriteName; }
        set { mSpriteName = value ?? string.Empty; }
    }

    /// <summary>How much of a filled sprite shows, 0..1.</summary>
    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = Mathf.Clamp01(value); }
    }

    /// <summary>
    /// The data of the current sprite in the atlas. Without an atlas entry (no art is here) it is a
    /// sprite of the widget's size with no border or padding, so callers can always read it.
    /// </summary>
    public UISpriteData GetAtlasSprite()
    {
        UISpriteData sd = mAtlas != null ? mAtlas.GetSprite(mSpriteName) : null;
        return sd ?? new UISpriteData { name = mSpriteName, width = mWidth, height = mHeight };
    }

    /// <summary>Sizes the widget to its sprite (with padding) when the atlas knows the sprite.</summary>
    public override void MakePixelPerfect()
    {
        UISpriteData sd = mAtlas != null ? mAtlas.GetSprite(mSpriteName) : null;
        if (sd == null) return;
        width = sd.width + sd.paddingLeft + sd.paddingRight;
        height = sd.height + sd.paddingTop + sd.paddingBottom;
    }
}
