using UnityEngine;

/// <summary>
/// A label whose source text may name pictures (item icons) inline. No picture set is loaded, so
/// the source text shows as it is and item names stay words.
/// </summary>
public class TextPicture_UILabel : UILabel
{
    public string srcText
    {
        get { return text; }
        set { text = value; }
    }

    /// <summary>
    /// Gives the picture standing for an item, when there is one.
    /// </summary>
    public static bool ReplaceItemId(int itemId, ref string name)
    {
        return false;
    }

    public static string ReplaceItemName(string name)
    {
        return name;
    }
}
