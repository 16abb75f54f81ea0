namespace Game
{
    /// <summary>
    /// Values of the click_icon trace event; they follow SkillType's numbers.
    /// </summary>
    public enum IconClickTrackType
    {
        BeginHummer = 1,
        BeginBomb = 2,
    }
}
