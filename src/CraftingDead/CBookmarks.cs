using SolvoTix;
using UnityEngine;

namespace CraftingDead
{
    /// <summary>
    /// Tabs of a menu: only the page of the active bookmark is shown.
    /// </summary>
    public class CBookmarks : CMonoBehaviour
    {
        [SerializeField, Tooltip("Povinne. Stranky jednotlivych zalozek v poradi jejich indexu")]
        private GameObject[] bookmarks;

        /// <summary>
        /// Index of the shown page, -1 before the first SetBookmark.
        /// </summary>
        public int activeBookmark
        {
            get { return active; }
        }

        private int active = -1;

        private void Awake()
        {
            CAssert.AutoCheck<CBookmarks>(this);
        }

        /// <summary>
        /// Shows the page pIndex and hides the others.
        /// </summary>
        public void SetBookmark(int pIndex)
        {
            if (pIndex < 0 || pIndex >= bookmarks.Length)
            {
                CDebug.LogError("Zalozka " + pIndex + " neexistuje");
                return;
            }
            active = pIndex;
            for (int i = 0; i < bookmarks.Length; i++)
            {
                // The other pages go first, so the new page's OnEnable finds them closed.
                if (i != pIndex)
                {
                    bookmarks[i].SetActive(false);
                }
            }
            bookmarks[pIndex].SetActive(true);
        }
    }
}
