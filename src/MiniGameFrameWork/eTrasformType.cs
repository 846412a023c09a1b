namespace MiniGameFrameWork
{
    /// <summary>
    /// What a transform tween changes. Stored as a number in the bundles; their original numbering
    /// is not known, so the natural order is used.
    /// </summary>
    public enum eTrasformType
    {
        eTRANS_TRANSLATION,
        eTRANS_SCALE,
        eTRANS_ROTATION
    }
}
