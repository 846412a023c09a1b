// Stand-in for the DOTween library: how DORotate reaches its end angles.
namespace DG.Tweening
{
    public enum RotateMode
    {
        // The shortest way, never more than 180 degrees per axis.
        Fast,
        // Exactly the difference between the angles, even beyond 360 degrees.
        FastBeyond360
    }
}
