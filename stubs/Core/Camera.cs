// Stand-in for the engine's Camera: a plain component (no rendering here).
namespace UnityEngine
{
    public class Camera : Behaviour
    {
    }
}
