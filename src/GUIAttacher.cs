/*
 * When the component wakes, registers one window object for each non-empty type name in
 * WindowNames; on destruction, destroys and unregisters every listed name.
 */
using UnityEngine;
using System;

public class GUIAttacher : MonoBehaviour
{
    public string[] WindowNames;
    
    void Awake()
    {
        for (int i = 0; i != WindowNames.Length; ++i)
        {
            if (string.IsNullOrEmpty(WindowNames[i]))
            {
                continue;
            }
            // Each name must resolve through Type.GetType to a type with a parameterless
            // constructor.
            object window = Activator.CreateInstance(Type.GetType(WindowNames[i]));
            Singleton<WindowManager>.Instance.Register(window as Window);
        }
    }

    void OnDestroy()
    {
        for (int i = 0; i != WindowNames.Length; ++i)
        {
            Singleton<WindowManager>.Instance.Destroy(WindowNames[i]);
            Singleton<WindowManager>.Instance.Unregister(WindowNames[i]);
        }
    }
}
