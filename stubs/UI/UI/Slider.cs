// Stand-in for UnityEngine.UI.Slider: a value kept between minValue and maxValue, rounded with
// wholeNumbers, as Unity does.
using System;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        [SerializeField]
        private float m_MinValue = 0f;
        [SerializeField]
        private float m_MaxValue = 1f;
        [SerializeField]
        private bool m_WholeNumbers;
        [SerializeField]
        private float m_Value;

        public float minValue
        {
            get { return m_MinValue; }
            set
            {
                m_MinValue = value;
                Set(m_Value);
            }
        }

        public float maxValue
        {
            get { return m_MaxValue; }
            set
            {
                m_MaxValue = value;
                Set(m_Value);
            }
        }

        public bool wholeNumbers
        {
            get { return m_WholeNumbers; }
            set
            {
                m_WholeNumbers = value;
                Set(m_Value);
            }
        }

        public float value
        {
            get { return m_WholeNumbers ? (float)Math.Round(m_Value) : m_Value; }
            set { Set(value); }
        }

        private void Set(float input)
        {
            float result = input;
            if (result > m_MaxValue)
            {
                result = m_MaxValue;
            }
            if (result < m_MinValue)
            {
                result = m_MinValue;
            }
            if (m_WholeNumbers)
            {
                result = (float)Math.Round(result);
            }
            m_Value = result;
        }
    }
}
