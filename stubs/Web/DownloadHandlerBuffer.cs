// Stand-in for Unity's DownloadHandlerBuffer: keeps the body in memory (data, text).
namespace UnityEngine.Networking
{
    public class DownloadHandlerBuffer : DownloadHandler
    {
    }
}
