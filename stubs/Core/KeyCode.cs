// Stand-in for the engine's KeyCode (only the key the app reads).
namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27
    }
}
