namespace MiniGameFrameWork
{
    /// <summary>
    /// How a transform tween loops. Stored as a number in the bundles, so the order of the values
    /// must not change.
    /// </summary>
    public enum eAnimTransformLoopType
    {
        eLOOP_RESTART_ON_END,
        eLOOP_YOLO
    }
}
