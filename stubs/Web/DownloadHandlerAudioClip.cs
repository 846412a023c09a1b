// Stand-in for Unity's DownloadHandlerAudioClip: keeps the raw body (data) and makes an AudioClip
// named after the url, with the length, channels and rate read from the MP3 data.
namespace UnityEngine.Networking
{
    public class DownloadHandlerAudioClip : DownloadHandler
    {
        private readonly string url;
        private AudioClip clip;

        internal DownloadHandlerAudioClip(string url)
        {
            this.url = url;
        }

        /// <summary>The clip, or null when there is no body or it is not MP3 audio.</summary>
        public AudioClip audioClip
        {
            get
            {
                if (clip == null && data != null)
                {
                    clip = AudioDataReader.CreateClip(url, data);
                }
                return clip;
            }
        }

        public static AudioClip GetContent(UnityWebRequest www)
        {
            var handler = www.downloadHandler as DownloadHandlerAudioClip;
            if (handler == null)
            {
                throw new System.InvalidOperationException("The request's download handler is not a DownloadHandlerAudioClip");
            }
            return handler.audioClip;
        }
    }
}
