/*
 * Gives each MonoBehaviour subclass T a static Instance that is set in Awake and cleared in
 * OnDestroy. A second live component of the same T throws in Awake. Instance is null before Awake
 * runs, and subclasses that override Awake or OnDestroy must call the base method.
 */
using System;
using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviour where T : SingletonMonoBehaviour<T>
{
    private static T uniqueInstance;

    public static bool Exists { get; private set; }

    public static T Instance
    {
        get { return uniqueInstance; }
    }

    /// <summary>
    /// Returns the component of type S already on this GameObject and adds one only when none
    /// exists.
    /// </summary>
    protected S AddComponent<S>() where S : Component
    {
        S component = GetComponent<S>();

        if (component == null)
        {
            // 如果没有，则添加新的Component
            component = gameObject.AddComponent<S>();
        }

        return component;
    }

    protected virtual void Awake()
    {
        if (uniqueInstance == null)
        {
            uniqueInstance = (T)this;
            Exists = true;
        }
        else if (uniqueInstance != this)
        {
            // 如果之前绑定过脚本
            throw new InvalidOperationException("Cannot have two instances of a SingletonMonoBehaviour : " + typeof(T) + ".");
        }
    }

    protected virtual void OnDestroy()
    {
        if (uniqueInstance == this)
        {
            Exists = false;
            uniqueInstance = null;
        }
    }
}
