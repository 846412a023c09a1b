// Stand-in for the engine's KeyCode (only the keys the app and the host use).
namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Return = 13,
        Escape = 27,
        Space = 32
    }
}
