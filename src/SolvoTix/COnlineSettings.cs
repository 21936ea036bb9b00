/*
 * Reads settings lazily. Each lookup compares CPromoManager's current SettingsJson with the text
 * last read and parses again only when it changed, then answers from a name-to-element map. The
 * typed getters accept the matching JSON kind or a string they can parse. On failure they return
 * false, with the out value left at 0 or false.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace SolvoTix
{
    /// <summary>
    /// The online settings: the members of the JSON object in the promo server's answer, e.g.
    /// {"adsEnabled": true, "startAfterTime": 30}. A value may also be given as a string ("30",
    /// "true"). Without an answer, or for a missing or unreadable value, a setting says false and
    /// the caller keeps its default.
    /// </summary>
    public class COnlineSettings : CSingleton<COnlineSettings>
    {
        /// <summary>
        /// The JSON the settings were last read from.
        /// </summary>
        private string readJson;

        /// <summary>
        /// Starts empty, so every lookup fails before an answer arrives; each parse replaces the
        /// whole map.
        /// </summary>
        private Dictionary<string, JsonElement> settings = new Dictionary<string, JsonElement>();

        public bool FloatSetting(string pKey, out float pValue)
        {
            pValue = 0f;
            JsonElement value;
            if (!TryGetSetting(pKey, out value))
            {
                return false;
            }
            switch (value.ValueKind)
            {
                case JsonValueKind.Number:
                    // Narrowed from double, so a number beyond float range becomes infinity.
                    pValue = (float)value.GetDouble();
                    return true;
                case JsonValueKind.String:
                    // The invariant culture reads "0.5" the same on every device; "0,5" fails.
                    return float.TryParse(value.GetString(), NumberStyles.Float, CultureInfo.InvariantCulture, out pValue);
                default:
                    return false;
            }
        }

        public bool BoolSetting(string pKey, out bool pValue)
        {
            pValue = false;
            JsonElement value;
            if (!TryGetSetting(pKey, out value))
            {
                return false;
            }
            switch (value.ValueKind)
            {
                case JsonValueKind.True:
                    pValue = true;
                    return true;
                case JsonValueKind.False:
                    // pValue is already false.
                    return true;
                case JsonValueKind.String:
                    // Accepts "true" or "false" in any case; "1" or "yes" fail.
                    return bool.TryParse(value.GetString(), out pValue);
                default:
                    return false;
            }
        }

        private bool TryGetSetting(string pKey, out JsonElement pValue)
        {
            string json = CPromoManager.Instance.SettingsJson;
            // readJson starts null, so a null answer matches it and the empty map stays. Any
            // changed text causes one new parse.
            if (json != readJson)
            {
                readJson = json;
                settings = Read(json);
            }
            return settings.TryGetValue(pKey, out pValue);
        }

        private static Dictionary<string, JsonElement> Read(string pJson)
        {
            var result = new Dictionary<string, JsonElement>();
            // Null or empty text gives an empty map, so every setting reports false.
            if (string.IsNullOrEmpty(pJson))
            {
                return result;
            }
            try
            {
                using (JsonDocument document = JsonDocument.Parse(pJson))
                {
                    if (document.RootElement.ValueKind != JsonValueKind.Object)
                    {
                        CDebug.LogWarning("Online settings are not a JSON object: " + pJson);
                        return result;
                    }
                    foreach (JsonProperty property in document.RootElement.EnumerateObject())
                    {
                        // Clone keeps the element usable after the using block disposes the
                        // document. A name repeated in the object keeps its last value.
                        result[property.Name] = property.Value.Clone();
                    }
                }
            }
            catch (JsonException e)
            {
                // Parsing fails before any member is added, so the map stays empty. Since readJson
                // already holds this text, the same text is not parsed again.
                CDebug.LogWarning("Online settings are not valid JSON: " + e.Message);
            }
            return result;
        }
    }
}
