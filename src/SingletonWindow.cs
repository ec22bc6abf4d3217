/*
 * SingletonWindow records its single instance when constructed, exposes it as Instance, clears it
 * on destroy, and opens or closes itself through WindowManager by m_name.
 */
using UnityEngine;
using static GuiDefine;

public class SingletonWindow<T> : Window where T : Window
{
    protected static T ms_instance;

    protected SingletonWindow(GuiDefine.LayerType layer): base(layer) 
    {
        // If this object is not a T, the as cast gives null, so Instance stays null.
        ms_instance = this as T;
    }

    public static T Instance
    {
        get
        {
            return ms_instance;
        }
    }

    protected override void OnDestroy()
    {
        // The instance is cleared before base.OnDestroy runs.
        ms_instance = null;

        base.OnDestroy();
    }

    public virtual void Open()
    {
        Singleton<WindowManager>.Instance.Active(m_name, true);
    }

    public virtual void Close()
    {
        Singleton<WindowManager>.Instance.Active(m_name, false);
    }
}
