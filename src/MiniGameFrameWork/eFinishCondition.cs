namespace MiniGameFrameWork
{
    /// <summary>
    /// How an action ends: by itself, or cut short by a tap. Stored as a number in the bundles;
    /// their original numbering is not known, so the natural order is used.
    /// </summary>
    public enum eFinishCondition
    {
        CONDITION_AUTO,
        CONDITION_USER_CLICK
    }
}
