// Stand-in for UnityEngine.AudioClip: sample data and its length in seconds (samples / frequency).
// No sound is played.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        private int m_Samples;
        private int m_Channels;
        private int m_Frequency;
        private float[] m_Data;

        private AudioClip()
        {
        }

        /// <summary>
        /// Samples per channel.
        /// </summary>
        public int samples
        {
            get { return m_Samples; }
        }

        public int channels
        {
            get { return m_Channels; }
        }

        public int frequency
        {
            get { return m_Frequency; }
        }

        public float length
        {
            get { return m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f; }
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            if (lengthSamples <= 0)
            {
                throw new ArgumentException("Length of created clip must be larger than 0");
            }
            if (channels <= 0)
            {
                throw new ArgumentException("Number of channels in created clip must be greater than 0");
            }
            if (frequency <= 0)
            {
                throw new ArgumentException("Frequency in created clip must be greater than 0");
            }
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.m_Samples = lengthSamples;
            clip.m_Channels = channels;
            clip.m_Frequency = frequency;
            clip.m_Data = new float[lengthSamples * channels];
            return clip;
        }

        /// <summary>
        /// Copies interleaved samples into the clip from offsetSamples (per channel) on; what does
        /// not fit is dropped.
        /// </summary>
        public bool SetData(float[] data, int offsetSamples)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            if (offsetSamples < 0 || offsetSamples >= m_Samples)
            {
                Debug.LogError("AudioClip.SetData failed; offsetSamples is out of range");
                return false;
            }
            int start = offsetSamples * m_Channels;
            int count = Math.Min(data.Length, m_Data.Length - start);
            Array.Copy(data, 0, m_Data, start, count);
            return true;
        }

        public bool GetData(float[] data, int offsetSamples)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            if (offsetSamples < 0 || offsetSamples >= m_Samples)
            {
                Debug.LogError("AudioClip.GetData failed; offsetSamples is out of range");
                return false;
            }
            int start = offsetSamples * m_Channels;
            int count = Math.Min(data.Length, m_Data.Length - start);
            Array.Copy(m_Data, start, data, 0, count);
            return true;
        }
    }
}
