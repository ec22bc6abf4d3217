/*
 * Runs callbacks after a delay given in milliseconds. RegisterEvent records a wall-clock target
 * time, and ExecuteSchedule, which the caller must poll, runs and removes every event whose time
 * has passed. The list is locked on every access, so registering from another thread is serialized
 * with execution, and callbacks run on the polling thread while the lock is held.
 */
using System;
using System.Collections.Generic;

public static class Scheduler
{
    private static List<ScheduledEvent> _events = new List<ScheduledEvent>();

    /// <summary>
    /// 注册计划执行函数
    /// </summary>
    /// <param name="scheduleTime">计划执行时间</param>
    /// <param name="functionPointer">执行函数体</param>
    public static void RegisterEvent(double scheduleTime, FunctionPointer functionPointer)
    {
        lock (_events)
        {
            _events.Add(new ScheduledEvent(functionPointer, scheduleTime));
        }
    }

    /// <summary>
    /// 注册计划执行函数
    /// </summary>
    /// <param name="scheduleTime">计划执行时间</param>
    /// <param name="functionPointer">执行函数体</param>
    /// <param name="paramiters">传入函数体的参数指针</param>
    public static void RegisterEvent(double scheduleTime, ParameterizedFunctionPointer functionPointer, params object[] paramiters)
    {
        lock (_events)
        {
            _events.Add(new ScheduledEvent(functionPointer, paramiters, scheduleTime));
        }
    }

    public static void ExecuteSchedule()
    {
        lock (_events)
        {
            // Walks backwards so RemoveAt does not shift entries not yet visited; events that are
            // due together therefore run newest first.
            for (int i = _events.Count - 1; i >= 0; --i)
            {
                ScheduledEvent evt = _events[i];

                if (DateTime.Now >= evt.targetTime)
                {
                    // Removed before it runs, so a callback that throws is not run again on the
                    // next poll.
                    _events.RemoveAt(i);

                    if (evt.funcPointer != null)
                    {
                        evt.funcPointer();
                    }
                    else if (evt.paramFuncPointer != null)
                    {
                        evt.paramFuncPointer(evt.paramiters);
                    }
                }
            }
        }
    }
}

public class ScheduledEvent
{
    public FunctionPointer funcPointer;
    public ParameterizedFunctionPointer paramFuncPointer;
    public DateTime targetTime;
    public object[] paramiters;

    public ScheduledEvent(FunctionPointer pointer, double time)
    {
        funcPointer = pointer;
        // The delay is in milliseconds from construction on the local clock; e.g. 1500 fires on
        // the first poll at least 1.5 s later.
        targetTime = DateTime.Now.AddMilliseconds(time);
    }

    public ScheduledEvent(ParameterizedFunctionPointer pointer, object[] parmaiters, double time)
    {
        paramFuncPointer = pointer;
        targetTime = DateTime.Now.AddMilliseconds(time);
        paramiters = parmaiters;
    }
}
