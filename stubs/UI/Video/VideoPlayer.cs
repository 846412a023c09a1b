// Stand-in for UnityEngine.Video.VideoPlayer: no picture or sound. Prepare checks off the main thread
// that the url answers (an http(s) GET that succeeds while StandIn.Engine.Online, or a local path or
// file:// that exists) and reads the length from the MP4 header; a later frame raises
// prepareCompleted or errorReceived (a frame spent waiting for the check lasts at least its length
// in real time). While playing, time advances with Time.deltaTime and loopPointReached is raised
// once when it reaches the length. The host sets hostStalled to hold time still, as a stalled
// stream would.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
        private static readonly HttpClient s_Http = new HttpClient(new SocketsHttpHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(30) };

        public delegate void EventHandler(VideoPlayer source);

        public delegate void ErrorEventHandler(VideoPlayer source, string message);

        public event ErrorEventHandler errorReceived;
        public event EventHandler prepareCompleted;
        public event EventHandler loopPointReached;

        /// <summary>
        /// For the host: while true, a playing video's time does not advance.
        /// </summary>
        [NonSerialized]
        public bool hostStalled;

        [SerializeField]
        private string m_Url;

        private Task<double> m_Preparing;
        private bool m_Prepared;
        private bool m_PlayRequested;
        private bool m_EndReached;
        private double m_Time;
        private double m_Length;

        /// <summary>
        /// Setting another url drops the preparation and stops playback.
        /// </summary>
        public string url
        {
            get { return m_Url; }
            set
            {
                if (value != m_Url)
                {
                    m_Url = value;
                    Unprepare();
                }
            }
        }

        public double time
        {
            get { return m_Time; }
            set
            {
                m_Time = value < 0 ? 0 : value;
                m_EndReached = false;
            }
        }

        /// <summary>
        /// Seconds, from the MP4 header; 0 until prepared or when the file has no header.
        /// </summary>
        public double length
        {
            get { return m_Length; }
        }

        public bool isPrepared
        {
            get { return m_Prepared; }
        }

        public bool isPlaying
        {
            get { return m_PlayRequested && m_Prepared; }
        }

        public void Prepare()
        {
            if (!m_Prepared && m_Preparing == null)
            {
                string source = m_Url;
                bool online = StandIn.Engine.Online;
                m_Preparing = Task.Run(() => CheckSource(source, online));
            }
        }

        /// <summary>
        /// Plays at once when prepared, otherwise prepares first and plays when that succeeds.
        /// </summary>
        public void Play()
        {
            Prepare();
            m_PlayRequested = true;
        }

        public void Pause()
        {
            m_PlayRequested = false;
        }

        /// <summary>
        /// Stops playback, drops the preparation and goes back to the start.
        /// </summary>
        public void Stop()
        {
            Unprepare();
            m_Time = 0;
        }

        private void Unprepare()
        {
            m_Preparing = null;
            m_Prepared = false;
            m_PlayRequested = false;
            m_EndReached = false;
            m_Length = 0;
        }

        private void Update()
        {
            if (m_Preparing != null)
            {
                // Frames run faster than real time: a frame spent preparing lasts at least its own
                // length in real time, so the frame loop cannot outrun the check.
                Task.WaitAny(new Task[] { m_Preparing }, TimeSpan.FromSeconds(Math.Max(Time.unscaledDeltaTime, 0.001f)));
                if (m_Preparing.IsCompleted)
                {
                    FinishPreparing();
                }
            }
            if (!isPlaying || hostStalled)
            {
                return;
            }
            m_Time += Time.deltaTime;
            if (m_Length > 0 && m_Time >= m_Length && !m_EndReached)
            {
                m_Time = m_Length;
                m_EndReached = true;
                m_PlayRequested = false;
                if (loopPointReached != null)
                {
                    loopPointReached(this);
                }
            }
        }

        private void FinishPreparing()
        {
            Task<double> task = m_Preparing;
            m_Preparing = null;
            if (task.Status == TaskStatus.RanToCompletion)
            {
                m_Length = task.Result;
                m_Prepared = true;
                if (prepareCompleted != null)
                {
                    prepareCompleted(this);
                }
                return;
            }
            m_PlayRequested = false;
            Exception error = task.Exception != null ? task.Exception.GetBaseException() : null;
            string message = error != null ? error.Message : "Preparation was cancelled";
            Debug.LogWarning("VideoPlayer cannot play " + m_Url + ": " + message);
            if (errorReceived != null)
            {
                errorReceived(this, message);
            }
        }

        /// <summary>
        /// Runs off the main thread: the video's length, or an exception when the url does not
        /// answer.
        /// </summary>
        private static double CheckSource(string source, bool online)
        {
            if (string.IsNullOrEmpty(source))
            {
                throw new InvalidOperationException("No url is set");
            }
            if (source.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || source.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                if (!online)
                {
                    throw new IOException("Cannot connect to " + source);
                }
                using (HttpResponseMessage response = s_Http.GetAsync(source).GetAwaiter().GetResult())
                {
                    if (!response.IsSuccessStatusCode)
                    {
                        throw new IOException("HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase);
                    }
                    byte[] bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                    using (MemoryStream stream = new MemoryStream(bytes))
                    {
                        return Mp4Header.ReadLength(stream);
                    }
                }
            }
            string path = source.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? new Uri(source).LocalPath : source;
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("Cannot read file " + path);
            }
            using (FileStream stream = File.OpenRead(path))
            {
                return Mp4Header.ReadLength(stream);
            }
        }
    }
}
