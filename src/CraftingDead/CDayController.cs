/*
 * Runs a game clock that loops through day and night, with 07:00 to 21:00 as day, and drives
 * lighting, fog, sky blend, music, the clock text and repeating timed actions from it. Start or an
 * earlier Init from loading sets the clock, and StartTimer then enables the component so that
 * Update runs. Each unpaused frame advances the clock, fires due actions, steps any weather blend,
 * applies the dawn or dusk ramp and refreshes the text, in that order. Environment values use one
 * delta where 0 is full day and 1 is full night. The weather blend level acts as a floor for the
 * dawn and dusk ramps.
 */
using SolvoTix;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CraftingDead {
	public class CDayController : CMonoBehaviour {
		[Serializable]
		public struct SDayAction {
			/// <summary>
			/// Absolute due time in game-clock seconds, compared against timeSpanAll. After each
			/// firing it moves forward by NextTimeSeconds.
			/// </summary>
			public float ActionTimeTotalSeconds;
			public float NextTimeSeconds;
			/// <summary>
			/// Integer form of CGameController.EDayAction. Init uses it to rebuild OnTimeAction for
			/// a list that is passed in.
			/// </summary>
			public int Actiontype;
			public Action OnTimeAction;

			public SDayAction(float pStartTimeSeconds, float pNextTimeSeconds, int pActionType, Action pOnTimeAction) {
				ActionTimeTotalSeconds = pStartTimeSeconds;
				NextTimeSeconds = pNextTimeSeconds;
				Actiontype = pActionType;
				OnTimeAction = pOnTimeAction;
			}
		}

		private enum Transition {
			Unknown,
			NightToDay,
			DayToNight,
		}

		#region Attributes
		[Tooltip("Skybox musi pouzivat shader SkyboxCubeBlended")]
		[SerializeField] private Material skybox;
		[Tooltip("Material, ktory ma Main Color")]
		[SerializeField] private Material chunkMaterial;
		[Tooltip("Material, ktory ma Main Color")]
		[SerializeField] private Material chunkTransparentMaterial;

		[Tooltip("Zadava TEXT kde bude informace ohledně dne/noci")]
		[SerializeField] private Text uiText;
		[Tooltip("Zadava gameobject Night Begins textu")]
		[SerializeField] private CFadeImageComponent nightBeginsFadeComponent;
		[Tooltip("Koncova barva mlhy pres den")]
		[SerializeField] private Color FogColorDay = new Color(178 / 255f, 205 / 255f, 215 / 255f);
		[Tooltip("Koncova barva mlhy v noci")]
		[SerializeField] private Color FogColorNight = new Color(9 / 255f, 7 / 255f, 17 / 255f);
		[Tooltip("Slnko")]
		[SerializeField] public CSun sun;

		[SerializeField, Range(0f, 1f)] private float ambientDayIntensity;
		[SerializeField, Range(0f, 1f)] private float ambientNightIntensity;

		private TimeSpan lastUiTime;

		/// <summary>
		/// Clock positions in seconds within one cycle, set in Start to 07:00 and 21:00 on the
		/// 24-hour scale of totalSeconds.
		/// </summary>
		private float dayStartSeconds;
		private float nightStartSeconds;
		/// <summary>
		/// Real seconds that the day and the night last. Their sum is totalSeconds, the length of
		/// one full cycle.
		/// </summary>
		private float dayRealSecondsDuration;
		private float nightRealSecondsDuration;
		private string dayCache;
		private string nightCache;
		#endregion
		#region Properties
		public List<SDayAction> plannedActions { get; private set; }
		public CWeatherController.EWeatherType actualWeather { get; private set; }
		public CWeatherController.EWeatherType nextWeather { get; private set; }
		public bool isDay { get; private set; }
		public bool isNight { get { return !isDay; } }
		public float totalSeconds { get; private set; }
		//pocet sekund probehlych od zacatku dne
		public float seconds { get; private set; }
		//shora navazany na DayNight, zacina od 1
		public int dayCount { get; private set; }
		//zobrazuje cas, jako absolutni percasovy oznac x:xx
		public TimeSpan timeSpan { get { return TimeSpan.FromSeconds(86400 * seconds / totalSeconds); } }
		/// <summary>
		/// Like timeSpan but adds midnightPassed whole days, giving a clock that keeps rising
		/// across days for scheduling actions.
		/// </summary>
		public TimeSpan timeSpanAll { get { return TimeSpan.FromSeconds(86400 * (seconds + totalSeconds * midnightPassed) / totalSeconds); } }
		public string dayStage { get { return isDay ? dayCache : nightCache; } }
		public float dayStagePercentage {
			get {
				if (isDay) {
					return (seconds - dayStartSeconds) / dayRealSecondsDuration;
				}
				else {
					// After midnight seconds has wrapped, so a full cycle is added back. At 01:00
					// the result is (1 + 24 - 21) / 10 = 0.4 of the ten-hour night.
					if (seconds > nightStartSeconds) return (seconds - nightStartSeconds) / nightRealSecondsDuration;
					else return (totalSeconds + seconds - nightStartSeconds) / nightRealSecondsDuration;
				}
			}
		}
		#endregion

		void Awake() {
			CAssert.AutoCheck(this);

			plannedActions = new List<SDayAction>();
			SetWeather(CWeatherController.EWeatherType.Nothing);
            actualWeather = CWeatherController.EWeatherType.Nothing;
            nextWeather = CWeatherController.EWeatherType.Nothing;

            dayCache = CTranslation.Instance.GetText("DayController.Day");
			nightCache = CTranslation.Instance.GetText("DayController.Night");

			bool debugSettings = CConfigDebug.Instance.dayNight.enabled;
			// The day lasts 14 of 24 hours, so night real time is day time × 10 / 14. A 300 s day
			// gives about 214.3 s of night and about 514.3 s per cycle.
			int realDayHours = 14;
			int realNightHours = 24 - realDayHours;
			dayRealSecondsDuration = 300;
			if (debugSettings && CConfigDebug.Instance.dayNight.quickDay) {
				dayRealSecondsDuration = 10;
			}
			nightRealSecondsDuration = dayRealSecondsDuration * realNightHours / realDayHours;
			totalSeconds = dayRealSecondsDuration + nightRealSecondsDuration;
			midnightPassed = 0;
		}

		void Start() {
			bool debugSettings = CConfigDebug.Instance.dayNight.enabled;
			// 7/24 and 21/24 of the cycle equal exactly the 14-hour day span that
			// dayRealSecondsDuration was built from.
			dayStartSeconds = totalSeconds * 7 / 24;
			nightStartSeconds = totalSeconds * 21 / 24;
			float startSeconds;
			bool startIsDay;
			int startDayCount;

			if (debugSettings)
			{
				startDayCount = CConfigDebug.Instance.dayNight.dayCount;
				if (CConfigDebug.Instance.dayNight.nonstopDay)
				{
					// Midpoint of the day, 14:00, so the frozen nonstop clock sits in full
					// daylight.
					startSeconds = (dayStartSeconds + nightStartSeconds) / 2;
					startIsDay = true;
				}
				else if (CConfigDebug.Instance.dayNight.nonstopNight)
				{
					startSeconds = 0;
					startIsDay = false;
				}
				else
				{
					startSeconds = dayStartSeconds;
					startIsDay = true;
				}
			}
			else
			{
				startSeconds = dayStartSeconds;
				startIsDay = true;
				startDayCount = 1;
			}
			// A loaded world's Init (CStorage.LoadWorld) came first: its clock and actions stay.
			if (dayCount == 0) Init(startSeconds, startIsDay, startDayCount, null);

			// Update stays off until StartTimer is called.
			this.enabled = false;
		}

		/// <summary>
		/// Sets the clock and the action list, applies full day or night visuals and music at once,
		/// and derives midnightPassed from dayCount.
		/// </summary>
		public void Init(float pSeconds, bool pIsDay, int pDayCount, List<SDayAction> pPlannedActions)
		{
			seconds = pSeconds;
			isDay = pIsDay;
			dayCount = pDayCount;

			if(pPlannedActions != null) {
				for(int i = 0, c = pPlannedActions.Count; i < c; i++) {
					var sDayAction = pPlannedActions[i];
					// List elements are structs, so each one is copied, given a delegate looked up
					// from its Actiontype, and written back. The passed list itself becomes
					// plannedActions.
					sDayAction.OnTimeAction = CGameController.Instance.GetDayAction(sDayAction.Actiontype);
					pPlannedActions[i] = sDayAction;
				}
				plannedActions = pPlannedActions;
			} else {
				if (CCraftingDead.Instance.gameMode == CCraftingDead.EGameMode.Classic) {
					// First due at 32400 s, 09:00 of the first day on the timeSpanAll scale. It
					// repeats every 86400 s, once per game day.
					AddAction(new SDayAction(
											32400,
											60 * 60 * 24,
											(int)CGameController.EDayAction.ShowHelpPack,
											CGameController.Instance.GetDayAction(CGameController.EDayAction.ShowHelpPack)
										 ));
					// First due at the current clock time and then every 2400 game seconds, 40
					// game minutes. The next action below repeats every game minute.
					AddAction(new SDayAction(
							(float)timeSpan.TotalSeconds,
							60 * 40,
							(int)CGameController.EDayAction.DecreaseFoodHealth,
							CGameController.Instance.GetDayAction(CGameController.EDayAction.DecreaseFoodHealth)
					   ));
					AddAction(new SDayAction(
						   (float)timeSpan.TotalSeconds,
						   60,
						   (int)CGameController.EDayAction.RegenerationHealth,
						   CGameController.Instance.GetDayAction(CGameController.EDayAction.RegenerationHealth)
					  ));
				}
			}

			if (isDay) {
				SetEnvironmentValues(0);
				CCraftingDead.Instance.soundManager.PlayMusic(GetActualMusic());
			} else {
				SetEnvironmentValues(1);
				CCraftingDead.Instance.soundManager.PlayMusic(EMusic.Night);
			}
			//TENHLE+ POSUVA O DEN DOPREDU, DAY START JE TAK 2 TOTALSECONDS TOTAL DAY TIME
			// Before midnight (a night from 21:00 to 24:00) this day's midnight has not passed yet.
			if(isDay || seconds > totalSeconds / 2) midnightPassed = dayCount - 1;
			else midnightPassed = dayCount;
		}

		/// <summary>
		/// zacne pocitat dny
		/// </summary>
		public void StartTimer()
		{
			// In nonstop debug modes the component stays disabled, so the clock stays where Start
			// put it.
			if (CConfigDebug.Instance.dayNight.enabled && (CConfigDebug.Instance.dayNight.nonstopDay || CConfigDebug.Instance.dayNight.nonstopNight))
			{
				return;
			}
			this.enabled = true;
			sun.gameObject.SetActive(true);
		}

		public void StopTimer()
		{
			this.enabled = false;
			sun.gameObject.SetActive(false);
		}

		//PROBLAM V UNITY editoru
		//Unity editor zachovava zmenu barev i po zastaven a restartu play reimu. Tohle to vraci zpet
		void OnDestroy()
		{
			SetMaterialColors(0);
		}

		/// <summary>
		/// Order matters: actions test the clock as just advanced, and the dawn and dusk ramp runs
		/// after the weather blend so that it reads the current blend level.
		/// </summary>
		void Update() {
			if(CGameController.Instance.paused) return;
			
			TimeLoop();
			CheckEvents();
			BlendWeatherTransition();
			DayNightTransition();
			UpdateUI();
		}

		private void CheckEvents() {
            for (int i = 0, c = plannedActions.Count; i < c; i++) {
                var sDayAction = plannedActions[i];
                // Each action fires at most once per frame. After a large time jump it catches up
                // one period per frame.
                if (sDayAction.ActionTimeTotalSeconds < timeSpanAll.TotalSeconds) {
					sDayAction.ActionTimeTotalSeconds += sDayAction.NextTimeSeconds;
					sDayAction.OnTimeAction();
					// Write the copy back, because the list indexer returns a copy of the struct.
					plannedActions[i] = sDayAction;
                }
            }
        }

        public void AddAction(SDayAction pAction) {
            plannedActions.Add(pAction);
        }

		/// <summary>
		/// Time.deltaTime adds real seconds to the cycle position. The wrap at totalSeconds happens
		/// only at night, because night is the only span that crosses midnight.
		/// </summary>
		private void TimeLoop() {
            seconds += Time.deltaTime;
			if (isDay) {
				if (seconds > nightStartSeconds) {
					isDay = false;
					OnNightStart();
				}
			} else {
                if (seconds > totalSeconds) {
                    seconds -= totalSeconds;
                    midnightPassed++;
                }
				// The day starts once seconds passes 07:00. Only here does dayCount increase, so
				// the day count changes at dawn, not at midnight.
				if(seconds > dayStartSeconds && seconds < nightStartSeconds)
				{
				    isDay = true;
				    dayCount++;
				    OnDayStart();
				}
		    }
		}

		/// <summary>
		/// Minutes on the 24-hour clock. The dawn ramp covers 05:00 to 07:00 and the dusk ramp
		/// 19:00 to 21:00.
		/// </summary>
		const int dayStartAnimEndMins = 60*7;
		const int dayStartAnimStartMins = 5 * 60;
		const int nightStartAnimEndMins = 60 * 21;
		const int nightStartAnimStartMins = 19 * 60;
		int midnightPassed;

		//Denni animace
		private void DayNightTransition() {
			if (CConfigDebug.Instance.dayNight.enabled && (CConfigDebug.Instance.dayNight.nonstopDay || CConfigDebug.Instance.dayNight.nonstopNight))
			{
				return;
			}
			var time = timeSpan;
			int totalMinutes = time.Hours * 60 + time.Minutes;
			if(totalMinutes >= dayStartAnimStartMins && totalMinutes <= dayStartAnimEndMins) {
				// At 05:00 this gives 1 (night) and at 07:00 it gives 0. At 06:00 it gives (420 −
				// 360) / 120 = 0.5.
				float dayDelta = ((float)(dayStartAnimEndMins - totalMinutes))/ (dayStartAnimEndMins - dayStartAnimStartMins);
				SetEnvironmentValues(Mathf.Max(dayDelta, blendDeltaActual), Transition.NightToDay);
			} else if(totalMinutes >= nightStartAnimStartMins && totalMinutes <= nightStartAnimEndMins) {
                // The reverse ramp: 0 at 19:00, 0.5 at 20:00 and 1 at 21:00. Outside both windows
                // nothing is set, so the last values stay.
                float nightDelta = 1 - (((float)(nightStartAnimEndMins - totalMinutes)) / (nightStartAnimEndMins-nightStartAnimStartMins));
                SetEnvironmentValues(Mathf.Max(nightDelta, blendDeltaActual), Transition.DayToNight);
			}
		}

		private void SetEnvironmentValues(float pDelta, Transition pTransition = Transition.Unknown) {
			SetFogColor(pDelta);
			SetAmbientColor(pDelta, pTransition);
			SetMaterialColors(pDelta);
			sun.SetIntensity(pDelta);
		}

		private void SetFogColor(float delta) {
			RenderSettings.fogColor = Color.Lerp(FogColorDay, FogColorNight, delta);
		}

		private void SetAmbientColor(float delta, Transition pTransition = Transition.Unknown) {
			// The 0 to 1 delta is mapped onto the range between the day and night ambient
			// intensities. This result is used as the grey level.
			delta = Mathf.Lerp(ambientDayIntensity, ambientNightIntensity, delta);

			switch (pTransition) {
				case Transition.Unknown:
					RenderSettings.ambientSkyColor = new Color(delta, delta, delta);
					break;
				case Transition.NightToDay:
					// At dawn blue is raised by 30 % but capped at 0.8. A grey level of 0.5 gives
					// blue 0.65.
					float blue = Math.Min(delta*1.3f, 0.8f);
					RenderSettings.ambientSkyColor = new Color(delta, delta, blue);
					break;
				case Transition.DayToNight:
					// At dusk green and blue drop to grey / 1.3, but not below 0.1, which gives a
					// warmer tint.
					float redGreen = Math.Max(delta/1.3f, 0.1f);
					RenderSettings.ambientSkyColor = new Color(delta, redGreen, redGreen);
					break;
			}

		}

		/// <summary>
		/// Vrátí offset LightMapy pro aktualni den/noc.
		/// </summary>
		/// <returns>The current light map offset.</returns>
		public Vector2 GetCurrentLightMapOffset() {
			return GetLightMapOffset(isDay ? 0 : 1);
		}

		private Vector2 GetLightMapOffset(float delta) {
			// Delta 0 gives an x offset of −0.5 and delta 1 gives 0, so day and night read halves
			// of _LightMap half a texture width apart.
			return new Vector2((delta - 1) / 2, 0);
		}

		private void SetMaterialColors(float delta) {
		    Vector2 offset = GetLightMapOffset(delta);
		    chunkMaterial.SetTextureOffset("_LightMap", offset);
			chunkTransparentMaterial.SetTextureOffset("_LightMap", offset);

			skybox.SetFloat("_Blend", delta);	
		}

		private void UpdateUI() {
			TimeSpan currentTime = timeSpan;
			// The text is rebuilt only when the whole game minute changes, not every frame. NUMBER
			// is indexed by hour (0–23) and minute (0–59).
			if((int)currentTime.TotalMinutes != (int)lastUiTime.TotalMinutes) {
				uiText.text = CStringBuilder.Instance.ToString(
					CString.NUMBER[currentTime.Hours], 
					":", 
                    CString.NUMBER[currentTime.Minutes],
                    " ",
					dayStage,
					" ",
					dayCount.ToString()
				);
				lastUiTime = currentTime;
			}
		}

		private void OnDayStart() {
			CDebug.Log("Day started");
            CGameController.Instance.npcManager.OnDayStart();
            EMusic nextMusic = GetActualMusic();
            if (nextMusic != EMusic.None) {
                CCraftingDead.Instance.soundManager.PlayMusic(nextMusic);
			} else {
				CCraftingDead.Instance.soundManager.StopMusic();
			}
			CGameController.Instance.playerManager.audioHandle.PlaySound(EAmbientSound.DayStart);
			CCraftingDead.Instance.ga.SendLogEvent(new EventHitBuilder().SetEventCategory("DayController").SetEventAction("NewDay").SetEventLabel(dayCount.ToString()).SetEventValue(0));
		}

		private void OnNightStart() {
			CDebug.Log("Night started");
			CGameController.Instance.npcManager.OnNightStart();
            CCraftingDead.Instance.soundManager.PlayMusic(EMusic.Night);
			CGameController.Instance.playerManager.audioHandle.PlaySound(EAmbientSound.NightStart);
			//Zobrazit text o přicházející noci
			StartCoroutine(NightBeginsTextCoroutine(3));
		}

		private EBiomeType actualBiome;
        private EMusic actualMusic;

		/// <summary>
		/// Hraje hudbu podle aktualniho terenu, pocasi a denni doby
		/// </summary>
		/// <returns>The actual music.</returns>
        private EMusic GetActualMusic() {
			return GetMusic(actualBiome);
		}

		/// <summary>
		/// Also stores the result in actualMusic. On Field the music follows the weather being
		/// moved to, nextWeather, not the one fully reached.
		/// </summary>
		private EMusic GetMusic(EBiomeType pType) {
			switch (pType) {
				case EBiomeType.Field:
                    actualMusic = nextWeather == CWeatherController.EWeatherType.Rain ? EMusic.Rain : EMusic.Field;
					break;
				case EBiomeType.Desert:
					actualMusic = EMusic.Desert;
					break;
				case EBiomeType.Tundra:
					actualMusic = EMusic.None;
					break;
				default:
					actualMusic = EMusic.Forest;
					break;
			}
			return actualMusic;
		}

		//vola local
		public void SetBiome(EBiomeType pType) {
            // Read before GetMusic, which overwrites actualMusic. A change of weather alone can
            // then still swap the music in the same biome.
            EMusic oldMusic = actualMusic;
            EMusic newMusic = GetMusic(pType);
            //Udelat hudebni prechod, pokud neni EMusic.None
            if (pType != actualBiome || oldMusic != newMusic) {
                // At night the night music plays on; OnDayStart picks the biome's music.
                if (isNight) {
                } else if (newMusic == EMusic.None) {
                    CCraftingDead.Instance.soundManager.StopMusic();
                } else {
                    CCraftingDead.Instance.soundManager.PlayMusic(newMusic);
                }
				// actualBiome is updated even at night, so OnDayStart later picks music for the
				// biome the player is in.
				actualBiome = pType;
			}
		}

		IEnumerator NightBeginsTextCoroutine(float pDuration) {
			nightBeginsFadeComponent.ShowFade();
			yield return new WaitForSeconds(pDuration);
			nightBeginsFadeComponent.HideFade();
		}

		public void OnLanguageChange() {
			dayCache = CTranslation.Instance.GetText("DayController.Day");
			nightCache = CTranslation.Instance.GetText("DayController.Night");
		}

		/// <summary>
		/// Snow sets a lower blend target than no weather. A type not listed in the switch changes
		/// nextWeather but keeps the previous target.
		/// </summary>
		public void SetWeather(CWeatherController.EWeatherType pType)
		{
			// A weather left before its blend was done counts as reached, so the sky blends on to the new one.
			if (pType != nextWeather) actualWeather = nextWeather;
			nextWeather = pType;
			switch (pType) {
				case CWeatherController.EWeatherType.Nothing:
					// Targets are delta levels on the same day (0) to night (1) scale, so rain
					// darkens the scene to 0.4.
					blendDeltaTarget = 0.1f;
					break;
				case CWeatherController.EWeatherType.Rain:
					blendDeltaTarget = 0.4f;
					break;
				case CWeatherController.EWeatherType.Snow:
					blendDeltaTarget = 0;
					break;
			}
		}

		/// <summary>
		/// Current and target weather darkening levels. Awake sets both weathers to Nothing, so no
		/// blend toward 0.1 runs until another weather is set.
		/// </summary>
		float blendDeltaActual = 0;
		float blendDeltaTarget = 0;
		void BlendWeatherTransition() {
			//PROZATIM POUZE V DENNÍM CYKLU, NEMUSIME RESIT DEN/NOC 
			if(actualWeather != nextWeather && isDay) {
				float diff = blendDeltaTarget - blendDeltaActual;
				if(Mathf.Abs(diff) > 0.01f) {
					// Fixed steps of 0.001 per frame, so the speed depends on frame rate. Going
					// from 0.1 to 0.4 takes about 290 frames and stops within 0.01 of the target.
					if(diff < 0) blendDeltaActual -= 0.001f;
					else blendDeltaActual += 0.001f;

					SetEnvironmentValues(blendDeltaActual);
				} else {
					actualWeather = nextWeather;
				}
			}
		}
	}
}
