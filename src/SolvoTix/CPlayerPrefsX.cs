/*
 * Wraps Unity's PlayerPrefs. The getters pass straight through with a default. The setters catch
 * any exception, log it and return false instead of throwing. Bools and Vector3 values are encoded
 * on top of the int and string slots, so they share PlayerPrefs' keys with plain values.
 */
using System;
using System.Globalization;
using UnityEngine;

namespace SolvoTix
{
    /// <summary>
    /// PlayerPrefs with bool and Vector3 values. Setters return false when the value could not be
    /// stored.
    /// </summary>
    public static class CPlayerPrefsX
    {
        /// <summary>
        /// Separates the components of a stored Vector3.
        /// </summary>
        private const char C_SEPARATOR = '|';

        public static int GetInt(string pKey, int pDefault)
        {
            return PlayerPrefs.GetInt(pKey, pDefault);
        }

        public static bool SetInt(string pKey, int pValue)
        {
            try
            {
                PlayerPrefs.SetInt(pKey, pValue);
                return true;
            }
            catch (Exception e)
            {
                // Failed always returns false, so the caller sees the failure without handling an
                // exception.
                return Failed(pKey, e);
            }
        }

        public static float GetFloat(string pKey, float pDefault)
        {
            return PlayerPrefs.GetFloat(pKey, pDefault);
        }

        public static bool SetFloat(string pKey, float pValue)
        {
            try
            {
                PlayerPrefs.SetFloat(pKey, pValue);
                return true;
            }
            catch (Exception e)
            {
                return Failed(pKey, e);
            }
        }

        public static string GetString(string pKey, string pDefault)
        {
            return PlayerPrefs.GetString(pKey, pDefault);
        }

        public static bool SetString(string pKey, string pValue)
        {
            try
            {
                PlayerPrefs.SetString(pKey, pValue);
                return true;
            }
            catch (Exception e)
            {
                return Failed(pKey, e);
            }
        }

        /// <summary>
        /// Bools are stored as the int 1 or 0.
        /// </summary>
        public static bool GetBool(string pKey, bool pDefault = false)
        {
            // The key check is what lets a missing key give pDefault. Any stored int other than 1,
            // such as 2, reads as false.
            if (!PlayerPrefs.HasKey(pKey))
            {
                return pDefault;
            }
            return PlayerPrefs.GetInt(pKey, 0) == 1;
        }

        public static bool SetBool(string pKey, bool pValue)
        {
            return SetInt(pKey, pValue ? 1 : 0);
        }

        /// <summary>
        /// Vectors are stored as one string "x|y|z" in the invariant culture; a missing or
        /// unreadable value gives pDefault.
        /// </summary>
        public static Vector3 GetVector3(string pKey, Vector3 pDefault)
        {
            if (!PlayerPrefs.HasKey(pKey))
            {
                return pDefault;
            }
            // Example: (1.5, 0, -2) is stored as "1.5|0|-2". A value that splits into another
            // number of parts, such as "1.5|0", gives pDefault.
            string[] parts = PlayerPrefs.GetString(pKey, string.Empty).Split(C_SEPARATOR);
            float x, y, z;
            // Parsing with the invariant culture matches how SetVector3 writes, so a device
            // culture with comma decimals still reads stored values.
            if (parts.Length != 3
                || !float.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
                || !float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y)
                || !float.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out z))
            {
                return pDefault;
            }
            return new Vector3(x, y, z);
        }

        public static bool SetVector3(string pKey, Vector3 pValue)
        {
            // The "R" format writes each float so that it parses back to the same value.
            return SetString(pKey, string.Join(C_SEPARATOR.ToString(),
                pValue.x.ToString("R", CultureInfo.InvariantCulture),
                pValue.y.ToString("R", CultureInfo.InvariantCulture),
                pValue.z.ToString("R", CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// Writes the stored values to disk.
        /// </summary>
        public static void Save()
        {
            PlayerPrefs.Save();
        }

        private static bool Failed(string pKey, Exception pException)
        {
            // Logs the key and the exception message, not the value.
            Debug.LogError("Cannot store " + pKey + " in PlayerPrefs: " + pException.Message);
            return false;
        }
    }
}
