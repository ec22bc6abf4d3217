// Part of the NGUI stand-in: EventDelegate, a code callback or a layout's target script and method name.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    /// <summary>The script whose method is called, when the delegate was set up in a layout.</summary>
    public MonoBehaviour target;

    /// <summary>The name of the parameterless method called on target.</summary>
    public string methodName;

    /// <summary>A one-shot delegate is removed from its list after it ran once.</summary>
    public bool oneShot;

    [NonSerialized] Callback m_callback;

    public EventDelegate() { }

    public EventDelegate(Callback call) { m_callback = call; }

    bool Matches(Callback call) { return m_callback != null && m_callback.Equals(call); }

    public bool Execute()
    {
        if (m_callback != null)
        {
            m_callback();
            return true;
        }
        if (target == null || string.IsNullOrEmpty(methodName)) return false;
        MethodInfo m = target.GetType().GetMethod(methodName,
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
        if (m == null)
        {
            Debug.LogError("EventDelegate: " + target.GetType().Name + " has no method " + methodName + "()");
            return false;
        }
        m.Invoke(target, null);
        return true;
    }

    /// <summary>Runs every delegate of the list once; one-shot delegates leave the list.</summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (EventDelegate del in list.ToArray())
        {
            if (del == null) continue;
            try
            {
                del.Execute();
            }
            catch (Exception e)
            {
                Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
            }
            if (del.oneShot) list.Remove(del);
        }
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

    /// <summary>Adds a callback unless the list holds it already; returns its delegate.</summary>
    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
    {
        if (list == null || callback == null) return null;
        foreach (EventDelegate existing in list)
            if (existing != null && existing.Matches(callback)) return existing;
        EventDelegate del = new EventDelegate(callback) { oneShot = oneShot };
        list.Add(del);
        return del;
    }

    public override string ToString()
    {
        if (m_callback != null) return m_callback.Method.DeclaringType?.Name + "/" + m_callback.Method.Name;
        return target != null ? target.GetType().Name + "/" + methodName : "[delegate]";
    }
}
