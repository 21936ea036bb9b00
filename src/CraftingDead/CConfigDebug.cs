using System;
using SolvoTix;

namespace CraftingDead
{
    /// <summary>
    /// Debug switches, read from the CConfigDebug asset in Resources. The defaults are a normal
    /// survival game: every switch off, the biome and game mode left to the game.
    /// </summary>
    public class CConfigDebug : CScriptableSingleton<CConfigDebug>
    {
        /// <summary>
        /// Day and night overrides for CDayController; used only when enabled.
        /// </summary>
        [Serializable]
        public class CDayNightDebug
        {
            public bool enabled = false;

            /// <summary>
            /// A 10 second day instead of 300 seconds.
            /// </summary>
            public bool quickDay = false;

            /// <summary>
            /// Day the game starts on; days count from 1.
            /// </summary>
            public int dayCount = 1;

            public bool nonstopDay = false;

            public bool nonstopNight = false;
        }

        /// <summary>
        /// Start biome; Invalid lets the generator pick it.
        /// </summary>
        public EBiomeType biome = EBiomeType.Invalid;

        /// <summary>
        /// Nothing is written to disk.
        /// </summary>
        public bool readOnly = false;

        public bool noGeneratePOI = false;

        public bool noGenerateTrees = false;

        public bool noGenerateEnemies = false;

        /// <summary>
        /// Hides the axis markers in the editor modes.
        /// </summary>
        public bool noEditorModeHelpers = false;

        /// <summary>
        /// Mode the game starts in; None means a normal survival game.
        /// </summary>
        public CCraftingDead.EGameMode gameMode = CCraftingDead.EGameMode.None;

        /// <summary>
        /// Texture pack the game starts with; None means the normal one.
        /// </summary>
        public CTexturePackManager.ETexturePack texturePack = CTexturePackManager.ETexturePack.None;

        public bool noShowAds = false;

        /// <summary>
        /// A new world gets a random name instead of the translated default.
        /// </summary>
        public bool randomWorldName = false;

        public bool soundLogging = false;

        public bool allowAnalyticsInEditor = false;

        public CDayNightDebug dayNight = new CDayNightDebug();
    }
}
