// Stand-in for UnityEngine.ParticleSystem: the loop setting. No particles exist, so playing and
// stopping have no effect.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        [SerializeField]
        private bool m_Looping = true;

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public void Play()
        {
        }

        public void Stop()
        {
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
