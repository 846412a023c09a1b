// Stand-in for UnityEngine.AudioSource: play state without sound. A clip plays for its length in
// scaled time (or on and on with loop); disabling the source stops it, as in Unity.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;

        private bool m_Playing;
        private bool m_Paused;
        private float m_Position;

        public bool isPlaying
        {
            get { return m_Playing && !m_Paused; }
        }

        /// <summary>
        /// For the host: the clip last given to PlayOneShot on this source.
        /// </summary>
        public AudioClip lastOneShotClip { get; private set; }

        public void Play()
        {
            if (!CanPlay())
            {
                return;
            }
            m_Playing = clip != null;
            m_Paused = false;
            m_Position = 0f;
        }

        public void Stop()
        {
            m_Playing = false;
            m_Paused = false;
            m_Position = 0f;
        }

        public void Pause()
        {
            m_Paused = m_Playing;
        }

        public void UnPause()
        {
            m_Paused = false;
        }

        /// <summary>
        /// Plays the clip over whatever plays; clip and isPlaying stay as they are.
        /// </summary>
        public void PlayOneShot(AudioClip clip)
        {
            if (clip == null)
            {
                Debug.LogWarning("PlayOneShot was called with a null AudioClip.");
                return;
            }
            if (!CanPlay())
            {
                return;
            }
            lastOneShotClip = clip;
        }

        private bool CanPlay()
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return false;
            }
            return true;
        }

        private void Update()
        {
            if (!m_Playing || m_Paused)
            {
                return;
            }
            float length = clip != null ? clip.length : 0f;
            m_Position += Time.deltaTime;
            if (length > 0f && m_Position >= length)
            {
                if (loop)
                {
                    m_Position %= length;
                }
                else
                {
                    Stop();
                }
            }
        }

        private void OnDisable()
        {
            Stop();
        }
    }
}
