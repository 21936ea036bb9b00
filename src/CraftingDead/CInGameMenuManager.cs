using System.Collections.Generic;
using SolvoTix;
using UnityEngine;

namespace CraftingDead
{
    /// <summary>
    /// Menus that pause the game while they are open, such as the promo offer. One is shown at a
    /// time; a menu opened over another can bring it back on close. Popups under this object
    /// close themselves through it.
    /// </summary>
    public class CInGameMenuManager : CMonoBehaviour
    {
        public enum EMenu
        {
            Promo,
            RateUs,
            Death
        }

        [SerializeField, Tooltip("Povinne. Objekty menu v poradi EMenu")]
        private GameObject[] menus;

        /// <summary>
        /// The open menus, the shown one last.
        /// </summary>
        private readonly List<EMenu> openMenus = new List<EMenu>();

        /// <summary>
        /// The HUD was hidden by an opening here and comes back when the last menu closes.
        /// </summary>
        private bool hudHidden;

        public bool IsInPromoMenu
        {
            get { return openMenus.Count > 0 && openMenus[openMenus.Count - 1] == EMenu.Promo; }
        }

        private void Awake()
        {
            CAssert.AutoCheck(this, EObjectsToCheck.All, EPublicFieldsSettings.All);
        }

        /// <summary>
        /// Shows pMenu and pauses the game. The menu open so far is hidden; with pKeepPrevious it
        /// comes back when pMenu closes, otherwise it is closed. With pHideHud the HUD is hidden
        /// while menus are open.
        /// </summary>
        public void OpenMenu(EMenu pMenu, bool pKeepPrevious, bool pHideHud)
        {
            if (openMenus.Count > 0)
            {
                if (openMenus[openMenus.Count - 1] == pMenu)
                {
                    return;
                }
                menus[(int)openMenus[openMenus.Count - 1]].SetActive(false);
                if (!pKeepPrevious)
                {
                    openMenus.Clear();
                }
            }
            if (pHideHud && !hudHidden)
            {
                hudHidden = true;
                CSingleton<CGameController>.Instance.hudMenu.HideHud();
            }
            SetPaused(true);
            openMenus.Remove(pMenu);
            openMenus.Add(pMenu);
            menus[(int)pMenu].SetActive(true);
        }

        /// <summary>
        /// Closes the shown menu and shows the one it was opened over, if kept; after the last
        /// menu the game goes on and the HUD comes back.
        /// </summary>
        public void CloseCurrentMenu()
        {
            if (openMenus.Count == 0)
            {
                return;
            }
            EMenu closed = openMenus[openMenus.Count - 1];
            openMenus.RemoveAt(openMenus.Count - 1);
            menus[(int)closed].SetActive(false);

            if (openMenus.Count > 0)
            {
                menus[(int)openMenus[openMenus.Count - 1]].SetActive(true);
                return;
            }
            if (hudHidden)
            {
                hudHidden = false;
                CSingleton<CGameController>.Instance.hudMenu.LoadHudState();
            }
            SetPaused(false);
        }

        /// <summary>
        /// A paused game stands still: its scripts see paused and game time stops.
        /// </summary>
        private static void SetPaused(bool pPaused)
        {
            CSingleton<CGameController>.Instance.paused = pPaused;
            Time.timeScale = pPaused ? 0f : 1f;
        }
    }
}
