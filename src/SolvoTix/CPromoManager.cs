using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

namespace SolvoTix
{
    /// <summary>
    /// Asks the promo server which of the maker's other apps to promote and for the online
    /// settings. The server is asked at most once a hit period; in between, and when it cannot be
    /// reached, the last answer (kept in the prefs) stands. The game's parser reads the answer. The
    /// promoted app is the first one of the answer that the player has not gone to install, once
    /// its image has loaded.
    /// </summary>
    public class CPromoManager : CSingleton<CPromoManager>
    {
        /// <summary>
        /// The pref that holds the server's address: an http(s) or file URL, or a file path (a
        /// relative one is taken from the application's folder).
        /// </summary>
        private const string C_SERVER_URL_KEY = "PromoServerUrl";

        /// <summary>
        /// Address used while the pref is not set: the stand-in answer shipped with the application.
        /// </summary>
        private const string C_DEFAULT_SERVER_URL = "PromoServer/promo.xml";

        private const string C_ANSWER_KEY = "CPromoManager.Answer";
        private const string C_ANSWER_URL_KEY = "CPromoManager.AnswerUrl";
        private const string C_LAST_HIT_KEY = "CPromoManager.LastHit";
        private const string C_INSTALLING_KEY = "CPromoManager.Installing";
        private const char C_INSTALLING_SEPARATOR = ';';

        private static readonly HttpClient httpClient = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };

        private Response.Parser parser;
        private int hitPeriodHours;
        private Response response;
        private Uri responseUri;
        private string promoBundleId;
        private List<Action> waitingCallbacks;
        private int appLoadVersion;

        /// <summary>
        /// The app to promote, or null while there is none (or the first one's image is loading).
        /// </summary>
        public AppInfo PromoAppInfo { get; private set; }

        /// <summary>
        /// The settings JSON of the current answer, or null without one.
        /// </summary>
        internal string SettingsJson
        {
            get { return response != null ? response.settingsJson : null; }
        }

        public void SetResponseParser(Response.Parser pParser)
        {
            parser = pParser;
        }

        /// <summary>
        /// The server is asked again only when pHours have passed since the last answer; 0 asks it
        /// every time.
        /// </summary>
        public void SetHitPeriodHours(int pHours)
        {
            hitPeriodHours = pHours;
        }

        /// <summary>
        /// Refreshes the answer and calls pOnFinished on the main thread when it is done, whether or
        /// not the server answered. A refresh asked for while one runs ends with it.
        /// </summary>
        public void RefreshInfo(Action pOnFinished)
        {
            if (waitingCallbacks != null)
            {
                waitingCallbacks.Add(pOnFinished);
                return;
            }
            waitingCallbacks = new List<Action> { pOnFinished };
            StartCoroutine(Refresh());
        }

        /// <summary>
        /// The player went to install the promoted app: it is not promoted again, and the next app
        /// of the answer takes its place.
        /// </summary>
        public void SetAppInstalling()
        {
            if (PromoAppInfo == null)
            {
                return;
            }
            string installing = CPlayerPrefsX.GetString(C_INSTALLING_KEY, string.Empty);
            CPlayerPrefsX.SetString(C_INSTALLING_KEY, installing + promoBundleId + C_INSTALLING_SEPARATOR);
            PromoAppInfo = null;
            StartCoroutine(LoadPromoApp());
        }

        private IEnumerator Refresh()
        {
            string url = CPlayerPrefsX.GetString(C_SERVER_URL_KEY, C_DEFAULT_SERVER_URL);
            Uri uri = ToUri(url);
            string cached = CPlayerPrefsX.GetString(C_ANSWER_URL_KEY, string.Empty) == url
                ? CPlayerPrefsX.GetString(C_ANSWER_KEY, string.Empty) : string.Empty;
            long lastHit;
            long.TryParse(CPlayerPrefsX.GetString(C_LAST_HIT_KEY, "0"), out lastHit);
            bool inPeriod = CSolvoTix.UnixTimeNow64 - lastHit < hitPeriodHours * 3600L;
            bool offline = !uri.IsFile && Application.internetReachability == NetworkReachability.NotReachable;

            string answer = cached;
            if (cached.Length == 0 || (!inPeriod && !offline))
            {
                Task<string> reading = uri.IsFile
                    ? Task.Run(() => File.ReadAllText(uri.LocalPath))
                    : httpClient.GetStringAsync(uri);
                while (!reading.IsCompleted)
                {
                    yield return null;
                }

                if (reading.Status == TaskStatus.RanToCompletion && !string.IsNullOrEmpty(reading.Result))
                {
                    answer = reading.Result;
                    CPlayerPrefsX.SetString(C_ANSWER_KEY, answer);
                    CPlayerPrefsX.SetString(C_ANSWER_URL_KEY, url);
                    CPlayerPrefsX.SetString(C_LAST_HIT_KEY, CSolvoTix.UnixTimeNow64.ToString());
                }
                else
                {
                    CDebug.LogWarning("Promo server " + uri + " did not answer: " + ErrorOf(reading));
                }
            }

            if (answer.Length > 0)
            {
                if (parser == null)
                {
                    CDebug.LogWarning("No promo response parser is set.");
                }
                else
                {
                    response = parser.ParseResponse(answer);
                    responseUri = uri;
                    if (response == null)
                    {
                        CDebug.LogWarning("The promo answer of " + uri + " could not be read.");
                    }
                }
            }

            List<Action> callbacks = waitingCallbacks;
            waitingCallbacks = null;
            foreach (Action callback in callbacks)
            {
                if (callback != null)
                {
                    callback();
                }
            }

            yield return LoadPromoApp();
        }

        /// <summary>
        /// Loads the image of the first app of the answer that is not being installed, then makes
        /// it the promoted app; the app promoted so far stays until then. A newer load (a new
        /// answer, an install) wins over this one.
        /// </summary>
        private IEnumerator LoadPromoApp()
        {
            int version = ++appLoadVersion;
            Response.AppInfo app = NextApp();
            if (app == null)
            {
                PromoAppInfo = null;
                yield break;
            }

            Uri imageUri;
            if (!Uri.TryCreate(responseUri, app.imagePath, out imageUri))
            {
                CDebug.LogWarning("Promo image " + app.imagePath + " of " + app.name + " is not an address.");
                yield break;
            }
            Task<byte[]> reading = imageUri.IsFile
                ? Task.Run(() => File.ReadAllBytes(imageUri.LocalPath))
                : httpClient.GetByteArrayAsync(imageUri);
            while (!reading.IsCompleted)
            {
                yield return null;
            }
            if (version != appLoadVersion)
            {
                yield break;
            }

            Texture2D image = new Texture2D(2, 2);
            if (reading.Status != TaskStatus.RanToCompletion || !image.LoadImage(reading.Result))
            {
                CDebug.LogWarning("Promo image " + imageUri + " of " + app.name + " did not load: " + ErrorOf(reading));
                yield break;
            }
            promoBundleId = app.bundleId;
            PromoAppInfo = new AppInfo(app.name, image, app.urlMoreGames);
        }

        private Response.AppInfo NextApp()
        {
            if (response == null)
            {
                return null;
            }
            string[] installing = CPlayerPrefsX.GetString(C_INSTALLING_KEY, string.Empty).Split(C_INSTALLING_SEPARATOR);
            foreach (Response.AppInfo app in response.appInfos)
            {
                if (Array.IndexOf(installing, app.bundleId) < 0)
                {
                    return app;
                }
            }
            return null;
        }

        /// <summary>
        /// An absolute http(s) or file URL as it is; anything else is a file path, taken from the
        /// application's folder when relative.
        /// </summary>
        private static Uri ToUri(string pUrl)
        {
            Uri uri;
            if (Uri.TryCreate(pUrl, UriKind.Absolute, out uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps || uri.IsFile))
            {
                return uri;
            }
            return new Uri(Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, pUrl)));
        }

        private static string ErrorOf(Task pTask)
        {
            return pTask.Exception != null ? pTask.Exception.GetBaseException().Message : "empty answer";
        }

        /// <summary>
        /// The promoted app as the promo menu shows it.
        /// </summary>
        public class AppInfo
        {
            public string Name { get; private set; }
            public Texture2D Image { get; private set; }
            public string MoreGamesUrl { get; private set; }

            public AppInfo(string pName, Texture2D pImage, string pMoreGamesUrl)
            {
                Name = pName;
                Image = pImage;
                MoreGamesUrl = pMoreGamesUrl;
            }
        }

        /// <summary>
        /// The server's answer: the apps to promote, in order, and the online settings as JSON.
        /// </summary>
        public class Response
        {
            public readonly List<AppInfo> appInfos = new List<AppInfo>();
            public string settingsJson;

            /// <summary>
            /// Reads the server's answer text; null when it cannot.
            /// </summary>
            public interface Parser
            {
                Response ParseResponse(string pResponse);
            }

            /// <summary>
            /// One app of the answer; imagePath may be relative to the server's address.
            /// </summary>
            public class AppInfo
            {
                public readonly string name;
                public readonly string bundleId;
                public readonly string urlMoreGames;
                public readonly string imagePath;

                public AppInfo(string pName, string pBundleId, string pUrl, string pUrlMoreGames, string pImagePath)
                {
                    name = pName;
                    bundleId = pBundleId;
                    urlMoreGames = pUrlMoreGames;
                    imagePath = pImagePath;
                }
            }
        }
    }
}
