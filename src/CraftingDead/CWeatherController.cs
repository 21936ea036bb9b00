/*
 * Drives rain and snow particle effects by biome, alternating weather runs of random length with
 * fixed pauses. The caller passes the current biome to CheckWeatherParticles, which compares it
 * with the last biome and the end of the current phase. It then starts, swaps or stops a particle
 * system, ending runs through HideWeather. Both methods share the active system, its type, the
 * phase timing and the run flag, and they report each change to the day controller. Awake must run
 * first so that controller is set.
 */
using System;
using UnityEngine;
using SolvoTix;

namespace CraftingDead
{
	public class CWeatherController : MonoBehaviour
	{
		public enum EWeatherType { 
			Nothing = 0, Rain = 1, Snow = 2
		}
        private EWeatherType actualWeatherType = EWeatherType.Nothing;
        [Tooltip("Doba mezi prepnuti zadneho pocasi na nejake")]
		[SerializeField] private int timeBetweenWeather;
		[Tooltip("Jakou minimlani dobu se bude prehravat pocasi")]
		[SerializeField] private int weatherDurationMin;
		[Tooltip("Jakou maximalni dobu se bude prehravat pocasi")]
		[SerializeField] private int weatherDurationMax;
		[Tooltip("Particle efekt deste")]
		[SerializeField] private ParticleSystem rainParticles;
		[Tooltip("Particle efekt snezeni")]
		[SerializeField] private ParticleSystem snowParticles;

        private ParticleSystem actualWeather = null;
        /// <summary>
        /// Awake sets this to the current time while weatherDuration is still 0, so the first check
        /// after any time has passed already counts as expired.
        /// </summary>
        private long weatherStarted;
        private long weatherDuration;
        private EBiomeType lastBiomeType;
        /// <summary>
        /// True during a weather run. Only HideWeather clears it, so a move to None or Desert
        /// leaves it set.
        /// </summary>
        private bool isWeatherOn;
        private CDayController dayController;
        public void Awake() {
			CAssert.AutoCheck(this);
            dayController = CSingleton<CGameController>.Instance.dayController;
            actualWeatherType = EWeatherType.Nothing;
            actualWeather = null;
            weatherStarted = CSolvoTix.UnixTimeNow64;
            lastBiomeType = EBiomeType.None;
            isWeatherOn = false;
        }
        public void CheckWeatherParticles(EBiomeType pActualBiome) {
            bool newWeather = false;
            // weatherStarted plus weatherDuration is the end of the current phase, either a
            // weather run or the pause after HideWeather. Both come from
            // CSolvoTix.UnixTimeNow64, so the durations are in its units.
            if (CSolvoTix.UnixTimeNow64 > (weatherStarted + weatherDuration)) {
                newWeather = true;
            }
            // With the same biome, an unexpired phase does nothing and an expired one ends a
            // playing run. If nothing is playing, control falls through and starts a new run.
            if (pActualBiome == lastBiomeType) {
                if (newWeather) {
					if (actualWeather != null) {
                        HideWeather();
						return;
					}
                } else {
                    return;
                }
				
            }

            lastBiomeType = pActualBiome;
            EWeatherType aNewWeatherType = EWeatherType.Nothing;
            ParticleSystem aNewWeather = rainParticles;
            switch (pActualBiome) {
                // These biomes stop the effect at once but leave the timer and isWeatherOn as they
                // are.
                case EBiomeType.None:
                case EBiomeType.Desert:
                    if (actualWeather != null) {
                        actualWeather.Stop();
                    }
                    actualWeather = null;
                    actualWeatherType = EWeatherType.Nothing;
                    dayController.SetWeather(EWeatherType.Nothing);
                    return;
                case EBiomeType.Field:
                    aNewWeather = rainParticles;
                    aNewWeatherType = EWeatherType.Rain;
                    break;
                case EBiomeType.Tundra:
                    aNewWeather = snowParticles;
                    aNewWeatherType = EWeatherType.Snow;
                    break;
            }

            // A biome change during a run swaps the effect without resetting the timer, so rain
            // turning to snow keeps the remaining run time.
            if (actualWeatherType != aNewWeatherType && isWeatherOn) {
                if (actualWeather != null) {
                    actualWeather.Stop();
                }
                actualWeather = aNewWeather;
                actualWeatherType = aNewWeatherType;
                actualWeather.Play();
                dayController.SetWeather(aNewWeatherType);

            } else if (newWeather) {
                weatherStarted = CSolvoTix.UnixTimeNow64;
                actualWeather = aNewWeather;
                actualWeather.Play();
                actualWeatherType = aNewWeatherType;
                // Unity's integer Range excludes the maximum, so a minimum of 60 and a maximum of
                // 120 give 60 to 119.
                weatherDuration = UnityEngine.Random.Range(weatherDurationMin, weatherDurationMax);
                dayController.SetWeather(aNewWeatherType);
                isWeatherOn = true;
            }

        }
        public void HideWeather() {
            // The pause is timed from now even when no weather was playing, but weatherDuration
            // changes only if weather was on.
            weatherStarted = CSolvoTix.UnixTimeNow64;
            if (actualWeatherType != EWeatherType.Nothing) {
                if (actualWeather != null) {
                    actualWeather.Stop();
                }
                actualWeather = null;
                CSingleton<CGameController>.Instance.dayController.SetWeather(EWeatherType.Nothing);
                actualWeatherType = EWeatherType.Nothing;
                weatherDuration = timeBetweenWeather;
                isWeatherOn = false;
            }
        }
	}
}
