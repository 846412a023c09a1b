// Stand-in for UnityEngine.UI.Text: holds the text; null is kept as "", as in Unity.
namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        [SerializeField]
        private string m_Text = "";

        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }
    }
}
