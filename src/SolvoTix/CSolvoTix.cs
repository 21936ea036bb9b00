using System;
using UnityEngine;

namespace SolvoTix
{
    /// <summary>
    /// App-wide facts: the app's store page and the current Unix time.
    /// </summary>
    public static class CSolvoTix
    {
        private const string C_GOOGLE_PLAY_URL = "https://play.google.com/store/apps/details?id=";

        /// <summary>
        /// Seconds since 1970-01-01 UTC.
        /// </summary>
        public static long UnixTimeNow64
        {
            get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
        }

        /// <summary>
        /// The Google Play page of this app, from its application id.
        /// </summary>
        public static string GetGooglePlayURL()
        {
            return C_GOOGLE_PLAY_URL + Application.identifier;
        }
    }
}
