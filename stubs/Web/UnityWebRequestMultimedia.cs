// Stand-in for Unity's UnityWebRequestMultimedia: a GET request whose handler makes an AudioClip.
namespace UnityEngine.Networking
{
    public static class UnityWebRequestMultimedia
    {
        public static UnityWebRequest GetAudioClip(string uri, AudioType audioType)
        {
            return new UnityWebRequest(uri) { downloadHandler = new DownloadHandlerAudioClip(uri) };
        }
    }
}
