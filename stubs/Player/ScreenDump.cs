// Player stand-in: what the screen shows, as text. Every active object under a UI root (UIRoot) that
// carries a widget, an input, a slider or a button, with its path, label text, sprite name, input
// value, slider value or button state. Objects of one name under one parent are told apart as
// Name#2, Name#3.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

public static class ScreenDump
{
    static string PathOf(Transform t)
    {
        string path = NameOf(t);
        for (Transform p = t.parent; p != null; p = p.parent) path = NameOf(p) + "/" + path;
        return path;
    }

    /// <summary>The object's name; the second and later active objects of one name under one parent add #2, #3...</summary>
    static string NameOf(Transform t)
    {
        int n = 1;
        IEnumerable siblings = t.parent != null ? (IEnumerable)t.parent : Runtime.SceneRoots;
        foreach (object o in siblings)
        {
            Transform s = o is GameObject go ? go.transform : (Transform)o;
            if (s == t) break;
            if (s.gameObject.activeSelf && s.name == t.name) n++;
        }
        return n == 1 ? t.name : t.name + "#" + n;
    }

    /// <summary>The newest active scene object whose path (as the screen prints it) is, or ends with, the given path.</summary>
    public static GameObject FindActive(string path)
    {
        GameObject found = null;
        foreach (GameObject root in Runtime.SceneRoots)
        {
            foreach (Transform t in root.GetComponentsInChildren<Transform>())
            {
                string full = PathOf(t);
                if (full == path || full.EndsWith("/" + path)) found = t.gameObject;
            }
        }
        return found;
    }

    public static string Dump()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("== screen ").Append(Application.loadedLevelName).Append(' ').Append(StateManager.Instance.CurrentStateName).Append('\n');
        foreach (GameObject root in Runtime.SceneRoots)
        {
            if (root.activeInHierarchy && root.GetComponent<UIRoot>() != null) Walk(root.transform, sb);
        }
        sb.Append("== end\n");
        return sb.ToString();
    }

    static void Walk(Transform t, StringBuilder sb)
    {
        if (!t.gameObject.activeSelf) return;
        List<string> parts = new List<string>();
        foreach (Component c in t.GetComponents<Component>())
        {
            if (c is Behaviour b && !b.enabled) continue;
            if (c is UIInput input) parts.Add("input \"" + input.value + "\"");
            else if (c is UILabel label) parts.Add("label \"" + label.text.Replace("\n", "\\n") + "\"");
            else if (c is UISprite sprite) parts.Add("sprite " + sprite.spriteName);
            else if (c is UITexture texture) parts.Add("texture " + (texture.mainTexture == null ? "-" : texture.mainTexture.name));
            else if (c is UISlider slider) parts.Add("slider " + slider.value.ToString("0.00", CultureInfo.InvariantCulture));
            else if (c is UIButton button) parts.Add(button.isEnabled ? "button" : "button disabled");
        }
        if (parts.Count > 0) sb.Append(PathOf(t)).Append(": ").Append(string.Join(", ", parts)).Append('\n');
        foreach (Transform child in t) Walk(child, sb);
    }
}
