// Part of the NGUI stand-in: UIPanel, which keeps its depth, alpha and clip offset.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    [SerializeField] int mDepth;
    [SerializeField] float mAlpha = 1f;
    [SerializeField] Vector2 mClipOffset = Vector2.zero;

    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; }
    }

    public float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp01(value); }
    }

    public Vector2 clipOffset
    {
        get { return mClipOffset; }
        set { mClipOffset = value; }
    }
}
