// DataEye analytics SDK stand-in: DCAgent, DCAccount and DCReportMode. Records the calls; sends nothing.
using System.Collections.Generic;

/// <summary>When the SDK reports: only after an account has logged in.</summary>
public enum DCReportMode
{
    DC_AFTER_LOGIN = 1,
}

/// <summary>The SDK's entry point. Every call is only appended to <see cref="Calls"/>.</summary>
public class DCAgent
{
    static readonly DCAgent s_instance = new DCAgent();

    /// <summary>Each SDK call made so far, as "name(arg, ...)", oldest first.</summary>
    public static readonly List<string> Calls = new List<string>();

    DCAgent() { }

    public static DCAgent getInstance() { return s_instance; }

    public void initWithAppIdAndChannelId(string appId, string channelId)
    {
        Record("DCAgent.initWithAppIdAndChannelId", appId, channelId);
    }

    public static void setReportMode(DCReportMode mode)
    {
        Record("DCAgent.setReportMode", mode.ToString());
    }

    internal static void Record(string name, params string[] args)
    {
        lock (Calls) Calls.Add(name + "(" + string.Join(", ", args) + ")");
    }
}

/// <summary>The SDK's account calls; recorded only.</summary>
public static class DCAccount
{
    public static void login(string accountId)
    {
        DCAgent.Record("DCAccount.login", accountId);
    }
}
