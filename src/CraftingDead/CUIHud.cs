using System.Collections.Generic;
using SolvoTix;
using UnityEngine;

namespace CraftingDead
{
    /// <summary>
    /// The in-game HUD. It shows and hides its parts, hides them all while a menu covers the game
    /// (HideHud) and brings back what was shown (LoadHudState). A locked part keeps its visibility:
    /// neither SetHudObject nor hiding and restoring the HUD changes it. It also keeps the HUD
    /// clear of the ad banner at the top of the screen.
    /// </summary>
    public class CUIHud : CMonoBehaviour
    {
        public enum EVisibleState
        {
            Visible,
            Invisible
        }

        [SerializeField, Tooltip("Povinne. Casti HUD, ktere se skryvaji pri otevreni menu")]
        private GameObject[] hudObjects;

        [SerializeField, Tooltip("Povinne. Panel HUD, jehoz horni okraj se posune pod reklamni banner")]
        private RectTransform hudRectTransform;

        [SerializeField, Tooltip("Povinne. RectTransform korenoveho canvasu (prevod pixelu obrazovky na jednotky canvasu)")]
        private RectTransform canvasRectTransform;

        /// <summary>
        /// The HUD parts: those set in the inspector and any passed to SetHudObject.
        /// </summary>
        private readonly List<GameObject> parts = new List<GameObject>();
        private readonly HashSet<GameObject> lockedParts = new HashSet<GameObject>();

        /// <summary>
        /// While the HUD is hidden: what each part it hid is to show again.
        /// </summary>
        private readonly Dictionary<GameObject, bool> savedState = new Dictionary<GameObject, bool>();
        private bool hidden;

        private void Awake()
        {
            CAssert.AutoCheck(this, EObjectsToCheck.All, EPublicFieldsSettings.All);
            for (int i = 0; i < hudObjects.Length; i++)
            {
                AddPart(hudObjects[i]);
            }
        }

        public void SetHudObject(GameObject pObject, EVisibleState pState, bool pKeepHidden)
        {
            SetHudObject(pObject, pState == EVisibleState.Visible, pKeepHidden);
        }

        /// <summary>
        /// Shows or hides a HUD part; a locked part stays as it is. While the HUD is hidden,
        /// pKeepHidden keeps the part hidden and sets only the state it comes back in; without it
        /// the part is set at once. While the HUD is shown the part is set at once either way.
        /// </summary>
        public void SetHudObject(GameObject pObject, bool pVisible, bool pKeepHidden = true)
        {
            AddPart(pObject);
            if (lockedParts.Contains(pObject))
            {
                return;
            }
            if (hidden && pKeepHidden)
            {
                savedState[pObject] = pVisible;
                return;
            }
            pObject.SetActive(pVisible);
            if (hidden)
            {
                // Set by hand while the HUD is hidden: the restore leaves it as set.
                savedState.Remove(pObject);
            }
        }

        public bool IsLocked(GameObject pObject)
        {
            return lockedParts.Contains(pObject);
        }

        /// <summary>
        /// Keeps a part's visibility as it is. With pApplyHudState the part first takes the HUD's
        /// state: hidden while the HUD is hidden.
        /// </summary>
        public void LockVisibility(GameObject pObject, bool pApplyHudState)
        {
            AddPart(pObject);
            if (pApplyHudState)
            {
                ApplyHudState(pObject);
            }
            lockedParts.Add(pObject);
        }

        /// <summary>
        /// Lets a part's visibility change again. With pApplyHudState the part then takes the
        /// HUD's state: while the HUD is hidden it is hidden too, and comes back with the HUD.
        /// </summary>
        public void UnlockVisibility(GameObject pObject, bool pApplyHudState)
        {
            AddPart(pObject);
            lockedParts.Remove(pObject);
            if (pApplyHudState)
            {
                ApplyHudState(pObject);
            }
        }

        /// <summary>
        /// Hides every unlocked part and remembers what each showed. Hiding an already hidden HUD
        /// changes nothing.
        /// </summary>
        public void HideHud()
        {
            if (hidden)
            {
                return;
            }
            hidden = true;
            savedState.Clear();
            for (int i = 0; i < parts.Count; i++)
            {
                ApplyHudState(parts[i]);
            }
        }

        /// <summary>
        /// Brings back the parts HideHud hid, each as it was then or as set for it since.
        /// </summary>
        public void LoadHudState()
        {
            if (!hidden)
            {
                return;
            }
            hidden = false;
            foreach (KeyValuePair<GameObject, bool> pair in savedState)
            {
                if (pair.Key != null && !lockedParts.Contains(pair.Key))
                {
                    pair.Key.SetActive(pair.Value);
                }
            }
            savedState.Clear();
        }

        /// <summary>
        /// The banner covers the top of the screen: the HUD's top edge moves down by its height.
        /// </summary>
        public void OnBannerLoaded(Vector2 pBannerSizePx)
        {
            float canvasUnitsPerPixel = Screen.height > 0 ? canvasRectTransform.rect.height / Screen.height : 1f;
            hudRectTransform.offsetMax = new Vector2(hudRectTransform.offsetMax.x, -pBannerSizePx.y * canvasUnitsPerPixel);
        }

        public void OnBannerClosed()
        {
            hudRectTransform.offsetMax = new Vector2(hudRectTransform.offsetMax.x, 0f);
        }

        private void AddPart(GameObject pObject)
        {
            if (pObject != null && !parts.Contains(pObject))
            {
                parts.Add(pObject);
            }
        }

        /// <summary>
        /// While the HUD is hidden an unlocked part is hidden too, its visibility kept for the
        /// restore.
        /// </summary>
        private void ApplyHudState(GameObject pObject)
        {
            if (!hidden || pObject == null || lockedParts.Contains(pObject))
            {
                return;
            }
            if (!savedState.ContainsKey(pObject))
            {
                savedState[pObject] = pObject.activeSelf;
            }
            pObject.SetActive(false);
        }
    }
}
