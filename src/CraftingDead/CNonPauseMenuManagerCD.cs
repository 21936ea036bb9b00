using System.Collections.Generic;
using SolvoTix;
using UnityEngine;

namespace CraftingDead
{
    /// <summary>
    /// Menus that open over the running game without pausing it: the chest screen and the cross
    /// menu. One is shown at a time; a menu opened over another can bring it back on close.
    /// </summary>
    public class CNonPauseMenuManagerCD : CMonoBehaviour
    {
        [SerializeField, Tooltip("Povinne. Objekty menu v poradi ENonpauseMenu")]
        private GameObject[] menus;

        /// <summary>
        /// The open menus, the shown one last.
        /// </summary>
        private readonly List<ENonpauseMenu> openMenus = new List<ENonpauseMenu>();

        /// <summary>
        /// The HUD was hidden by an opening here and comes back when the last menu closes.
        /// </summary>
        private bool hudHidden;

        public bool IsInNotPausedMenu
        {
            get { return openMenus.Count > 0; }
        }

        public bool IsInChestMenu
        {
            get { return GetActualMenuId() == ENonpauseMenu.Chestmenu; }
        }

        public bool IsInCrossMenu
        {
            get { return GetActualMenuId() == ENonpauseMenu.Crossmenu; }
        }

        private void Awake()
        {
            CAssert.AutoCheck(this, EObjectsToCheck.All, EPublicFieldsSettings.All);
        }

        /// <summary>
        /// The shown menu, or null when none is open.
        /// </summary>
        public ENonpauseMenu? GetActualMenuId()
        {
            if (openMenus.Count == 0)
            {
                return null;
            }
            return openMenus[openMenus.Count - 1];
        }

        /// <summary>
        /// Shows pMenu. The menu open so far is hidden; with pKeepPrevious it comes back when
        /// pMenu closes, otherwise it is closed. With pHideHud the HUD is hidden while menus are
        /// open.
        /// </summary>
        public void OpenMenu(ENonpauseMenu pMenu, bool pKeepPrevious, bool pHideHud)
        {
            if (GetActualMenuId() == pMenu)
            {
                return;
            }
            if (openMenus.Count > 0)
            {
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
            openMenus.Remove(pMenu);
            openMenus.Add(pMenu);
            menus[(int)pMenu].SetActive(true);
        }

        /// <summary>
        /// Closes the shown menu and shows the one it was opened over, if kept; after the last
        /// menu the HUD comes back.
        /// </summary>
        public void CloseCurrentMenu()
        {
            if (openMenus.Count == 0)
            {
                return;
            }
            ENonpauseMenu closed = openMenus[openMenus.Count - 1];
            openMenus.RemoveAt(openMenus.Count - 1);
            menus[(int)closed].SetActive(false);

            if (openMenus.Count > 0)
            {
                menus[(int)openMenus[openMenus.Count - 1]].SetActive(true);
            }
            else if (hudHidden)
            {
                hudHidden = false;
                CSingleton<CGameController>.Instance.hudMenu.LoadHudState();
            }
        }
    }
}
