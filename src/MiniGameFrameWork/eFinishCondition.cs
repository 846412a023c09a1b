namespace MiniGameFrameWork
{
    /// <summary>
    /// How an action ends: by itself, or cut short by a tap. Stored as a number in the bundles, so
    /// the order of the values must not change.
    /// </summary>
    public enum eFinishCondition
    {
        CONDITION_AUTO,
        CONDITION_USER_CLICK
    }
}
