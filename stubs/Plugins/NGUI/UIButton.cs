// Part of the NGUI stand-in: UIButton, which runs its onClick delegates on a click unless disabled.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
    /// <summary>The button whose onClick delegates are running.</summary>
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();

    [SerializeField] bool mIsEnabled = true;

    /// <summary>
    /// Whether the button takes clicks: the script is enabled, the button was not switched off, and its
    /// collider, if any, is enabled. Setting it also switches the collider, as NGUI does.
    /// </summary>
    public bool isEnabled
    {
        get
        {
            if (!enabled || !mIsEnabled) return false;
            Collider col = GetComponent<Collider>();
            return col == null || col.enabled;
        }
        set
        {
            mIsEnabled = value;
            Collider col = GetComponent<Collider>();
            if (col != null) col.enabled = value;
        }
    }

    void OnClick()
    {
        if (!isEnabled) return;
        UIButton previous = current;
        current = this;
        try
        {
            EventDelegate.Execute(onClick);
        }
        finally
        {
            current = previous;
        }
    }
}
