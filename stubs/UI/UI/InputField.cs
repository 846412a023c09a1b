// Stand-in for UnityEngine.UI.InputField: holds the text (null is kept as ""). The host types by
// setting the text, so no field ever has the keyboard focus.
namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        [SerializeField]
        private string m_Text = "";

        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }

        public bool isFocused
        {
            get { return false; }
        }
    }
}
