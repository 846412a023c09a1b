namespace MiniGameFrameWork
{
    /// <summary>
    /// Which way a sequence steps when an action finishes. Stored as a number in the bundles; their
    /// original numbering is not known, so the natural order is used (FORWARD is the default).
    /// </summary>
    public enum eDirection
    {
        FORWARD,
        BACKWARD
    }
}
