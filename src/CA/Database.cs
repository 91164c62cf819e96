/*
 * Persists the ad data. The last JSON response and the downloaded images are files in a CA folder
 * under persistent storage, while show times, show counts and session counters live in
 * PlayerPrefs. The static constructor creates the folder before any file method runs. Image files
 * are named by the escaped URL, so Save, Exist and Load agree on one path per URL. IsInstalled
 * asks the Android package manager through Unity's Java bridge.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;
using System.Runtime.InteropServices;
namespace CA
{
    public class Database
    {
        /// <summary>
        /// "__Internal" binds to a native function that is statically linked into the app binary.
        /// </summary>
        [DllImport("__Internal")]
        public static extern bool CA_isInstalled(string package);
        static string RootPath { get { return Application.persistentDataPath + "/CA"; } }
        static Database()
        {
            if (!Directory.Exists(RootPath))
            {
                Directory.CreateDirectory(RootPath);
            }
        }
        public static void SaveResponse(string json)
        {
            // Overwrites the single saved response, so only one ad is kept on disk.
            File.WriteAllText(RootPath + "/adInfo.json", json);
        }
        public static string LoadResponse()
        {
            var file = RootPath + "/adInfo.json";
            if (!File.Exists(file))
            {
                return null;
            }
            return File.ReadAllText(file);
        }
        public static void Save(string url, Texture2D tex)
        {
            // EscapeURL turns the whole URL, slashes and colon included, into one flat file name.
            var file = Database.RootPath + "/" + WWW.EscapeURL(url);
            // Stored as JPG whatever the downloaded format was, and JPG keeps no alpha channel.
            var data = tex.EncodeToJPG();
            File.WriteAllBytes(file, data);
        }
        public static bool Exist(string url)
        {
            var file = Database.RootPath + "/" + WWW.EscapeURL(url);
            
            return File.Exists(file);
        }
        public static Texture2D Load(string url)
        {
            var file = Database.RootPath + "/" + WWW.EscapeURL(url);
            if (!File.Exists(file))
            {
                return null;
            }
            var data = File.ReadAllBytes(file);
            // LoadImage replaces the 1x1 size with the image's own dimensions.
            Texture2D tex = new Texture2D(1, 1);
            tex.LoadImage(data);
            return tex;
        }

        /// <summary>
        /// Returns DateTime.MinValue when nothing is stored or the value fails to parse, which
        /// canShow treats as long ago.
        /// </summary>
        public static DateTime GetLastShowTime(string package)
        {
            var str = PlayerPrefs.GetString("cloud_atkas_last_showtime_" + package, "");
            if (string.IsNullOrEmpty(str))
            {
                return DateTime.MinValue;
            }
            try
            {
                var binary = long.Parse(str);
                // The value is the ToBinary long written by MarkShowTime, which keeps the
                // DateTimeKind along with the ticks.
                return DateTime.FromBinary(binary);
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
                return DateTime.MinValue;
            }
        }

        public static void MarkShowTime(string package)
        {
            // Local time, matching the DateTime.Now comparison in canShow.
            PlayerPrefs.SetString("cloud_atkas_last_showtime_" + package, DateTime.Now.ToBinary().ToString());
        }
        /// <summary>
        /// CloudAtlasMono raises this on start and on every resume from pause.
        /// </summary>
        public static int totalSessionCount
        {
            get { return PlayerPrefs.GetInt("cloud_atlas_sessioncount", 0); }
            set { PlayerPrefs.SetInt("cloud_atlas_sessioncount", value); }
        }
        /// <summary>
        /// Show sets this to the session count at the time of the show; it stays 0 until the first
        /// show.
        /// </summary>
        public static int lastShowSessionIndex
        {
            get { return PlayerPrefs.GetInt("cloud_atlas_lastShowSessionIndex", 0); }
            set { PlayerPrefs.SetInt("cloud_atlas_lastShowSessionIndex", value); }
        }
        public static int GetShowCount(string package)
        {
            return PlayerPrefs.GetInt("cloud_atlas_showcount_" + package, 0);
        }
        public static void AddShowCount(string package)
        {
            PlayerPrefs.SetInt("cloud_atlas_showcount_" + package, GetShowCount(package) + 1);
        }

        /// <summary>
        /// Returns false for an empty name or when getPackageInfo throws, and true otherwise. It
        /// relies on Unity's Android Java bridge and the current activity.
        /// </summary>
        public static bool IsInstalled(string packageName)
        {
            if (string.IsNullOrEmpty(packageName)) return false;
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    using (AndroidJavaObject packageManager = jo.Call<AndroidJavaObject>("getPackageManager"))
                    {
                        using (AndroidJavaClass packageManagerClass = new AndroidJavaClass("android.content.pm.PackageManager"))
                        {
                            int GET_ACTIVITIES = packageManagerClass.GetStatic<int>("GET_ACTIVITIES");
                            try
                            {

                                // A missing package makes the Java call throw, which arrives here
                                // as a managed exception.
                                var info = packageManager.Call<AndroidJavaObject>("getPackageInfo", packageName, GET_ACTIVITIES);
                                info.Dispose();
                            }
                            catch (System.Exception e)
                            {
                                Debug.LogException(e);
                                return false;
                            }
                            return true;
                        }
                    }
                }
            }
        }

    }
}
