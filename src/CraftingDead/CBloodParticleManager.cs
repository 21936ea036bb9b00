using System.Collections;
using SolvoTix;
using UnityEngine;

namespace CraftingDead
{
    /// <summary>
    /// Blood splashes where a living thing is hit, from a small pool of particle systems used in
    /// turn. Nothing is shown when blood is turned off in the settings.
    /// </summary>
    public class CBloodParticleManager : CMonoBehaviour
    {
        [SerializeField, Tooltip("Povinne. Particle systemy krve, ktere se stridaji")]
        private ParticleSystem[] bloodParticles;

        [SerializeField, Tooltip("Jak dlouho (s) jeden vystrik krve trva")]
        private float splashTime = 1f;

        private int nextParticle;

        private void Awake()
        {
            CAssert.AutoCheck(this, EObjectsToCheck.All, EPublicFieldsSettings.All);
        }

        /// <summary>
        /// Splashes blood at pPosition along pDirection, the direction of the hit; with
        /// pAgainstDirection it splashes back towards the one who hit. Run it as a coroutine: it
        /// stops the splash after splashTime.
        /// </summary>
        public IEnumerator ShowBloodParticle(Vector3 pPosition, Vector3 pDirection, bool pAgainstDirection)
        {
            if (!CSingleton<CCraftingDead>.Instance.settings.BloodEnabled || bloodParticles.Length == 0)
            {
                yield break;
            }
            ParticleSystem particle = bloodParticles[nextParticle];
            nextParticle = (nextParticle + 1) % bloodParticles.Length;

            particle.transform.position = pPosition;
            if (pDirection != Vector3.zero)
            {
                particle.transform.rotation = Quaternion.LookRotation(pAgainstDirection ? -pDirection : pDirection);
            }
            particle.gameObject.SetActive(true);
            particle.Clear();
            particle.Play();

            yield return new WaitForSeconds(splashTime);
            particle.Stop();
        }
    }
}
