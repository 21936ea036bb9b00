using CraftingDead;
using UnityEngine;

namespace SolvoTix
{
    /// <summary>
    /// A popup menu known to its menu manager by an id and a name.
    /// </summary>
    public abstract class CMenuPopup : MonoBehaviour
    {
        [SerializeField]
        [Tooltip("Manazer menu, ktery popup zobrazuje. Neni-li prirazen, hleda se v rodicich, pak ve hre.")]
        private CInGameMenuManager menuManager;

        public abstract int GetMenuId();

        public abstract string GetMenuString();

        /// <summary>
        /// The menu manager that shows this popup: the assigned one, else one among the parents,
        /// else the game's.
        /// </summary>
        protected CInGameMenuManager manager
        {
            get
            {
                if (menuManager == null)
                {
                    menuManager = GetComponentInParent<CInGameMenuManager>();
                }
                if (menuManager == null && !CSingleton<CGameController>.IsNull)
                {
                    menuManager = CSingleton<CGameController>.Instance.menuManager;
                }
                return menuManager;
            }
        }
    }
}
