// Part of the NGUI stand-in: UIInput, a text field whose label shows its value; a new value runs onChange.
using System.Collections.Generic;
using UnityEngine;

/// <summary>A text field: its label shows the value (the default text when empty); a new value runs onChange.</summary>
public class UIInput : MonoBehaviour
{
    /// <summary>The input whose onChange delegates are running.</summary>
    public static UIInput current;

    [SerializeField] UILabel mLabel;
    [SerializeField] string mValue = string.Empty;

    /// <summary>Text the label shows while the value is empty; taken from the label at start if unset.</summary>
    public string defaultText;

    /// <summary>Most characters the value may hold; 0 for no limit.</summary>
    public int characterLimit;

    public List<EventDelegate> onChange = new List<EventDelegate>();

    /// <summary>The label that shows the text: the one set, else the first below this object.</summary>
    public UILabel label
    {
        get
        {
            if (mLabel == null) mLabel = GetComponentInChildren<UILabel>(true);
            return mLabel;
        }
        set { mLabel = value; UpdateLabel(); }
    }

    public string value
    {
        get { return mValue; }
        set
        {
            string v = value ?? string.Empty;
            if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
            if (v == mValue) { UpdateLabel(); return; }
            mValue = v;
            UpdateLabel();
            UIInput previous = current;
            current = this;
            try
            {
                EventDelegate.Execute(onChange);
            }
            finally
            {
                current = previous;
            }
        }
    }

    void Awake()
    {
        UILabel l = label;
        if (defaultText == null) defaultText = l != null ? l.text : string.Empty;
        UpdateLabel();
    }

    void UpdateLabel()
    {
        UILabel l = label;
        if (l == null || defaultText == null) return;
        l.text = string.IsNullOrEmpty(mValue) ? defaultText : mValue;
    }
}
