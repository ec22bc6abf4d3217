/*
 * Logger gives Warning, Error and Debug entry points with one overload per argument type and
 * format-string overloads taking one to four arguments or a params array. Every method body is
 * empty, so a call only evaluates its arguments and produces no output anywhere.
 */
using UnityEngine;

public class Logger
{
    /// <summary>
    /// Warning overloads take a plain message or a single value of a specific type, with object as
    /// the catch-all.
    /// </summary>
    public static void Warning(string msg)
    {
    }

    public static void Warning(bool value)
    {
    }

    public static void Warning(char value)
    {
    }

    public static void Warning(char[] buffer)
    {
    }

    public static void Warning(decimal value)
    {
    }

    public static void Warning(double value)
    {
    }

    public static void Warning(float value)
    {
    }

    public static void Warning(int value)
    {
    }

    public static void Warning(long value)
    {
    }

    /// <summary>
    /// A value type that has no overload of its own binds here and is boxed.
    /// </summary>
    public static void Warning(object value)
    {
    }

    public static void Warning(uint value)
    {
    }

    public static void Warning(ulong value)
    {
    }

    /// <summary>
    /// With one to four arguments the fixed-arity overloads are chosen over the params form, which
    /// avoids allocating an array.
    /// </summary>
    public static void Warning(string format, object arg0)
    {
    }

    /// <summary>
    /// Here arg becomes a new array on each call when five or more arguments are passed.
    /// </summary>
    public static void Warning(string format, params object[] arg)
    {
    }

    public static void Warning(string format, object arg0, object arg1)
    {
    }

    public static void Warning(string format, object arg0, object arg1, object arg2)
    {
    }

    public static void Warning(string format, object arg0, object arg1, object arg2, object arg3)
    {
    }

    /// <summary>
    /// Error calls, such as the duplicate-id report in ParseHandler.Register, produce no output,
    /// because these bodies are empty.
    /// </summary>
    public static void Error(string msg)
    {
    }

    public static void Error(bool value)
    {
    }

    public static void Error(char value)
    {
    }

    public static void Error(char[] buffer)
    {
    }

    public static void Error(decimal value)
    {
    }

    public static void Error(double value)
    {
    }

    public static void Error(float value)
    {
    }

    public static void Error(int value)
    {
    }

    public static void Error(long value)
    {
    }

    public static void Error(object value)
    {
    }

    public static void Error(uint value)
    {
    }

    public static void Error(ulong value)
    {
    }

    public static void Error(string format, object arg0)
    {
    }

    public static void Error(string format, params object[] arg)
    {
    }

    public static void Error(string format, object arg0, object arg1)
    {
    }

    public static void Error(string format, object arg0, object arg1, object arg2)
    {
    }

    public static void Error(string format, object arg0, object arg1, object arg2, object arg3)
    {
    }

    /// <summary>
    /// Debug mirrors the Warning and Error sets overload for overload.
    /// </summary>
    public static void Debug(string msg)
    {
    }

    public static void Debug(bool value)
    {
    }

    public static void Debug(char value)
    {
    }

    public static void Debug(char[] buffer)
    {
    }

    public static void Debug(decimal value)
    {
    }

    public static void Debug(double value)
    {
    }

    public static void Debug(float value)
    {
    }

    public static void Debug(int value)
    {
    }

    public static void Debug(long value)
    {
    }

    public static void Debug(object value)
    {
    }

    public static void Debug(uint value)
    {
    }

    public static void Debug(ulong value)
    {
    }

    public static void Debug(string format, object arg0)
    {
    }

    public static void Debug(string format, params object[] arg)
    {
    }

    public static void Debug(string format, object arg0, object arg1)
    {
    }

    public static void Debug(string format, object arg0, object arg1, object arg2)
    {
    }

    public static void Debug(string format, object arg0, object arg1, object arg2, object arg3)
    {
    }
}
