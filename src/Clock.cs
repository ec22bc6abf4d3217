using System;
using protobuf;

/// <summary>
/// 游戏时钟: the server's time, kept as an offset from the device clock once the server sends it.
/// Update takes a snapshot each frame.
/// </summary>
public class Clock : Singleton<Clock>
{
    int _offset;

    public long seconds;
    public DateTime dateTime;

    public Clock()
    {
        Update();
    }

    public void Update()
    {
        seconds = Utils.UnixNowTicksInSecond() + _offset;
        dateTime = GetTime((int)seconds);
    }

    public void SetGameTime(pbDateInfo info)
    {
        _offset = info.timestamp - Utils.UnixNowTicksInSecond();
        Update();
    }

    public DateTime GetTime(int timestamp)
    {
        return Utils.ConvertIntToDateTime(timestamp);
    }
}
