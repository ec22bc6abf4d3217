public static class QShopWindow
{
    /// <summary>
    /// pbQualifyingRank.type: the gold, diamond and toy races.
    /// </summary>
    public enum QSTypes
    {
        Gold = 1,
        Diamond,
        Toy,
    }
}
