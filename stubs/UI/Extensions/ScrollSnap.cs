// Stand-in for UnityEngine.UI.Extensions.ScrollSnap: sits on the parent of the content object (its
// child 0) and tracks which page, one per content child, is shown. No scrolling is animated.
namespace UnityEngine.UI.Extensions
{
    public class ScrollSnap : MonoBehaviour
    {
        private int m_CurrentPage;

        public int CurrentPage()
        {
            return m_CurrentPage;
        }

        public void NextScreen()
        {
            ChangePage(m_CurrentPage + 1);
        }

        public void PreviousScreen()
        {
            ChangePage(m_CurrentPage - 1);
        }

        /// <summary>
        /// Shows the page, kept between the first and the last content child.
        /// </summary>
        public void ChangePage(int page)
        {
            int pages = transform.childCount > 0 ? transform.GetChild(0).childCount : 0;
            if (page > pages - 1)
            {
                page = pages - 1;
            }
            if (page < 0)
            {
                page = 0;
            }
            m_CurrentPage = page;
        }
    }
}
