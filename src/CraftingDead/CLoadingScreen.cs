using SolvoTix;
using UnityEngine;
using UnityEngine.UI;

namespace CraftingDead
{
    /// <summary>
    /// Screen shown while the game loads, with a line telling what is being done.
    /// </summary>
    public class CLoadingScreen : CMonoBehaviour
    {
        [SerializeField, Tooltip("Povinne. Text, co se prave nacita")]
        private Text loadingText;

        private void Awake()
        {
            CAssert.AutoCheck<CLoadingScreen>(this);
        }

        public void SetText(string pText)
        {
            loadingText.text = pText;
        }
    }
}
