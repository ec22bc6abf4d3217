// Part of the NGUI stand-in: UIWidget, the base of labels, sprites and textures (values kept, nothing drawn).
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;

    public Color color
    {
        get { return mColor; }
        set { mColor = value; }
    }

    public float alpha
    {
        get { return mColor.a; }
        set { mColor.a = value; }
    }

    public int width
    {
        get { return mWidth; }
        set { mWidth = value < 0 ? 0 : value; }
    }

    public int height
    {
        get { return mHeight; }
        set { mHeight = value < 0 ? 0 : value; }
    }

    /// <summary>The widget's size in its own space.</summary>
    public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }

    /// <summary>Sets the size the widget's content asks for; the plain widget has none.</summary>
    public virtual void MakePixelPerfect() { }
}
