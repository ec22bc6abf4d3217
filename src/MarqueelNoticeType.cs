namespace Protocol
{
    /// <summary>
    /// pbSystemNotice.type: a notice that scrolls once, or one that scrolls at every interval.
    /// </summary>
    public enum MarqueelNoticeType
    {
        RollOnce = 1,
        RollEveryTime = 2,
    }
}
