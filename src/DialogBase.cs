/*
 * Wraps a UI panel GameObject: Open and Close toggle its active state, and helpers find children
 * by path under the panel and attach click listeners to them.
 */
using UnityEngine;

public class DialogBase
{
    protected GameObject m_panel;

    public DialogBase(GameObject go)
    {
        m_panel = go;
    }

    public GameObject panel
    {
        get { return m_panel; }
    }

    public bool opened
    {
        get
        {
            // Reports activeSelf, so a panel whose parent is inactive still counts as opened.
            return m_panel.activeSelf;
        }
    }

    public virtual void Open()
    {
        m_panel.SetActive(true);
    }

    public virtual void Close()
    {
        m_panel.SetActive(false);
    }

    public void SetTapClose(string path)
    {
        // Any click on the found child closes the dialog through the virtual Close, so subclass
        // overrides run too.
        Register(path).onClick = (go) =>
        {
            Close();
        };
    }

    protected GameObject Find(string path)
    {
        return Utils.Find(m_panel, path);
    }
    protected T Find<T>(string path) where T : MonoBehaviour
    {
        return Utils.Find<T>(m_panel, path);
    }
    protected UIEventListener Register(string path)
    {
        GameObject go = Utils.Find(m_panel, path);
        if (go == null) return null;
        return UIEventListener.Get(go);
    }
    protected UIEventListener Register(GameObject go)
    {
        if (go == null)
            return null;
        return UIEventListener.Get(go);
    }

    protected virtual void Refresh()
    {
        
    }
}
