// Stand-in for UnityEngine.UI.Slider: a value kept between 0 (the default minValue) and maxValue,
// rounded with wholeNumbers, as Unity does.
using System;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        [SerializeField]
        private float m_MaxValue = 1f;
        [SerializeField]
        private bool m_WholeNumbers;
        [SerializeField]
        private float m_Value;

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
            get { return m_Value; }
            set { Set(value); }
        }

        private void Set(float input)
        {
            float result = input;
            if (result > m_MaxValue)
            {
                result = m_MaxValue;
            }
            // Unlike Unity's Slider, the lower bound is fixed at 0 (there is no minValue) and no
            // onValueChanged event is raised.
            if (result < 0f)
            {
                result = 0f;
            }
            if (m_WholeNumbers)
            {
                result = (float)Math.Round(result);
            }
            m_Value = result;
        }
    }
}
