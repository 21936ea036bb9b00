using SolvoTix;
using UnityEngine;

namespace CraftingDead
{
    /// <summary>
    /// One weapon slot of the hand: the animator of the slot and a model for each tool or weapon of
    /// that kind (e.g. the wooden, stone, gold and diamond sword). SwitchType shows the model of the
    /// held type and hides the others.
    /// </summary>
    public class CWeaponController : CMonoBehaviour
    {
        [Tooltip("Required. Animator that plays the slot's swing, dig and shoot animations")]
        [SerializeField]
        private Animator animator;

        [Tooltip("Types of the models; each position matches the same position in models")]
        [SerializeField]
        private EBlockType[] types = new EBlockType[0];

        [Tooltip("Models of the slot; each position matches the same position in types")]
        [SerializeField]
        private GameObject[] models = new GameObject[0];

        private void Awake()
        {
            CAssert.AutoCheck(this);
        }

        public Animator GetAnimator()
        {
            return animator;
        }

        /// <summary>
        /// Shows the model of pType and hides the other models. A slot without models (one model for
        /// every type) stays as it is; a type that has no model here hides them all and logs a
        /// warning.
        /// </summary>
        public void SwitchType(EBlockType pType)
        {
            if (models.Length == 0)
            {
                return;
            }

            bool found = false;
            int count = Mathf.Min(types.Length, models.Length);
            for (int i = 0; i < count; i++)
            {
                bool isHeld = types[i] == pType;
                models[i].SetActive(isHeld);
                found |= isHeld;
            }

            if (!found)
            {
                CDebug.LogWarning("Weapon model " + pType + " not set in inspector.", this);
            }
        }
    }
}
