namespace MiniGameFrameWork
{
    /// <summary>
    /// How a transform tween loops. Stored as a number in the bundles; their original numbering is
    /// not known, so the natural order is used.
    /// </summary>
    public enum eAnimTransformLoopType
    {
        eLOOP_RESTART_ON_END,
        eLOOP_YOLO
    }
}
