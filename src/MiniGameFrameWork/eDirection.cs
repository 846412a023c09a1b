namespace MiniGameFrameWork
{
    /// <summary>
    /// Which way a sequence steps when an action finishes. Stored as a number in the bundles, so
    /// the order of the values must not change; FORWARD is the default.
    /// </summary>
    public enum eDirection
    {
        FORWARD,
        BACKWARD
    }
}
