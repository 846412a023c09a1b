// Stand-in for UnityEngine.UI.InputField: holds the text (null is kept as "") and which field has
// the keyboard focus: at most one, set by ActivateInputField and cleared by StandIn.Engine.Reset.
namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        private static InputField s_Focused;

        static InputField()
        {
            StandIn.Engine.OnReset += () => s_Focused = null;
        }

        [SerializeField]
        private string m_Text = "";

        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }

        public bool isFocused
        {
            get { return s_Focused == this; }
        }

        /// <summary>
        /// Gives this field the keyboard focus, taking it from any other field.
        /// </summary>
        public void ActivateInputField()
        {
            s_Focused = this;
        }

        public void DeactivateInputField()
        {
            if (s_Focused == this)
            {
                s_Focused = null;
            }
        }

        private void OnDisable()
        {
            DeactivateInputField();
        }
    }
}
