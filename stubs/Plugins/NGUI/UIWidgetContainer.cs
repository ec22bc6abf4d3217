// Part of the NGUI stand-in: UIWidgetContainer, the base of the containers that lay out their children.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays the children out at start, on Reposition, or on the Update after repositionNow is set.
/// </summary>
public abstract class UIWidgetContainer : MonoBehaviour
{
    /// <summary>Orders the children by name before laying them out.</summary>
    public bool sorted;

    /// <summary>Leaves inactive children out.</summary>
    public bool hideInactive = true;

    /// <summary>Set it to lay the children out on the next Update.</summary>
    public bool repositionNow;

    void Start() { Reposition(); }

    void Update()
    {
        if (!repositionNow) return;
        repositionNow = false;
        Reposition();
    }

    public List<Transform> GetChildList()
    {
        List<Transform> children = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);
            if (!hideInactive || t.gameObject.activeSelf) children.Add(t);
        }
        if (sorted) children.Sort((a, b) => string.CompareOrdinal(a.gameObject.name, b.gameObject.name));
        return children;
    }

    public abstract void Reposition();
}
