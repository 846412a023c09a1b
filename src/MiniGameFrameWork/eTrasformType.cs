namespace MiniGameFrameWork
{
    /// <summary>
    /// What a transform tween changes. Stored as a number in the bundles, so the order of the
    /// values must not change.
    /// </summary>
    public enum eTrasformType
    {
        eTRANS_TRANSLATION,
        eTRANS_SCALE,
        eTRANS_ROTATION
    }
}
