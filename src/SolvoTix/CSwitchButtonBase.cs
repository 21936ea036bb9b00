/*
 * Base for a previous/next selector that cycles an index over componentTextKeys and shows the
 * translated text for that key. A subclass applies the choice in RefreshComponent. The label also
 * refreshes when the language changes, through a subscription made in Awake and removed in
 * OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SolvoTix
{
    public abstract class CSwitchButtonBase : CExtendedMonoBehaviour {
        [SerializeField]
        private Button previousButton;
        [SerializeField]
        private Button nextButton;
        [SerializeField]
        [Tooltip("Textové pole, kde se bude vypisovat aktuální kvalita.")]
        private Text currentComponentText;
        [SerializeField]
        [Tooltip("Klíče pro kvality texty v CTranslation.")]
        private string[] componentTextKeys;
        protected int currentComponentIndex;

        protected void Awake() {
            previousButton.onClick.AddListener(button_PreviousOption);
            nextButton.onClick.AddListener(button_NextOption);
            CSingleton<CTranslation>.Instance.OnLanguageChanged += RefreshComponentText;
        }

        private void OnDestroy() {
            if (CSingleton<CTranslation>.instantiated) {
                CSingleton<CTranslation>.Instance.OnLanguageChanged -= RefreshComponentText;
            }
        }


        public void button_PreviousOption() {
            UpdateComponent(currentComponentIndex - 1);
        }

        public void button_NextOption() {
            UpdateComponent(currentComponentIndex + 1);
        }

        public void UpdateComponent(int pComponentIndex) {
            int componentCount = componentTextKeys.Length;
            // Wraps both ways: with 3 keys, index -1 gives (-1 + 3) % 3 = 2 and index 3 gives 0;
            // an empty array makes the modulo throw DivideByZeroException.
            int cyclicalIndex = ((pComponentIndex % componentCount) + componentCount) % componentCount;
            currentComponentIndex = cyclicalIndex;

            RefreshComponentText();
            RefreshComponent();
        }

        /// <summary>
        /// The parameter is ignored; it only matches the OnLanguageChanged signature.
        /// </summary>
        public void RefreshComponentText(CTranslation pTranslationText = null) {
            currentComponentText.text = CSingleton<CTranslation>.Instance.GetText(componentTextKeys[currentComponentIndex]);
        }
        protected abstract void RefreshComponent();
    }
}
