// Part of the NGUI stand-in: UILabel, a text widget that keeps its text and spacing.
using UnityEngine;

public class UILabel : UIWidget
{
    [SerializeField] string mText = string.Empty;
    [SerializeField] int mSpacingX;
    [SerializeField] int mSpacingY;

    public string text
    {
        get { return mText; }
        set { mText = value ?? string.Empty; }
    }

    public int spacingX
    {
        get { return mSpacingX; }
        set { mSpacingX = value; }
    }

    public int spacingY
    {
        get { return mSpacingY; }
        set { mSpacingY = value; }
    }
}
