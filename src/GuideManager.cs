public static class GuideManager
{
    /// <summary>
    /// ConfigGuideData.ignore_type: what a step's skip condition looks at.
    /// </summary>
    public enum SkipType
    {
        role = 1,
        level,
        stage,
        teamPos,
    }
}
