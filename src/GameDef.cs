public static class GameDef
{
    /// <summary>
    /// The storm boss's difficulty.
    /// </summary>
    public enum Difficulty
    {
        Easy,
        Normal,
    }
}
