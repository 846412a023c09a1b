// Stand-in for UnityEngine.ParticleSystem: play state and the loop setting. No particles exist; a
// playing system plays until stopped.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        [SerializeField]
        private bool m_Looping = true;

        private bool m_Playing;

        public bool isPlaying
        {
            get { return m_Playing; }
        }

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public void Play()
        {
            m_Playing = true;
        }

        public void Stop()
        {
            m_Playing = false;
        }

        /// <summary>
        /// A handle to the system's main settings; setting through it changes the system.
        /// </summary>
        public struct MainModule
        {
            private readonly ParticleSystem m_System;

            internal MainModule(ParticleSystem system)
            {
                m_System = system;
            }

            public bool loop
            {
                get { return m_System.m_Looping; }
                set { m_System.m_Looping = value; }
            }
        }
    }
}
