// Stand-in for the MasterAudio library: the app only imports its namespace, so it holds one
// internal type to exist.
namespace DarkTonic.MasterAudio
{
    internal static class MasterAudioNamespace
    {
    }
}
