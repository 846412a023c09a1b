// Stand-in for UnityEngine.AudioClip: its length in seconds (samples / frequency). No sound is played,
// so the sample data given to SetData is checked but not kept.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        private int m_Samples;
        private int m_Frequency;

        private AudioClip()
        {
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
            clip.m_Frequency = frequency;
            return clip;
        }

        /// <summary>
        /// Takes interleaved samples from offsetSamples (per channel) on; false when the offset is
        /// outside the clip.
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
            return true;
        }
    }
}
