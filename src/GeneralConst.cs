/// <summary>
/// Shared constants.
/// </summary>
public static class GeneralConst
{
    /// <summary>
    /// The three races, as keys of RaceDataMgr.RaceRankDic.
    /// </summary>
    public enum QualifyingType
    {
        goldProc,
        diamondProc,
        toyProc,
    }
}
