/*
 * Module holds a single instance of T in a static field, one per closed generic type. Create
 * constructs it through its parameterless constructor, found by reflection, so a private
 * constructor works too. Destroy disposes it and clears the field.
 */
using UnityEngine;
using System;
using System.Reflection;

public static class Module<T> where T : class,IDisposable
{
    private static T _instance;

    /// <summary>
    /// 创建
    /// </summary>
    public static T Create()
    {
        // Recreating only logs: the old instance is replaced without Dispose being called.
        if (null != _instance)
        {
            Debug.LogError("Module recreated.");
        }
        
        Type type = typeof(T);
        // GetConstructor returns null when T has no parameterless constructor, and the Invoke call
        // then throws a NullReferenceException.
        _instance = (T)type.GetConstructor(
            BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance,
            null, Type.EmptyTypes, new ParameterModifier[0]).Invoke(new object[0]);

        return _instance;
    }

    /// <summary>
    /// 销毁
    /// </summary>
    public static void Destroy()
    {
        if (null != _instance)
        {
            _instance.Dispose();
            _instance = null;
        }
    }

    public static T Instance
    {
        get { return _instance; }
    }
}
