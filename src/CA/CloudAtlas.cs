/*
 * Fetches one ad for another app from a remote server, caches its JSON and images on disk, and
 * shows it in a popup when the show rules allow. The static constructor creates a helper object
 * that persists across scenes. Unless the last cached ad was already shown, it also restores the
 * saved ad and its images from disk. Request sends an asynchronous web request, and its callback
 * queues work onto Unity's main thread through CloudAtlasMono, where DownloadAll fetches the
 * banner and then the icon before raising onAdCached. Show checks canShow, fills and activates the
 * Display, and records the show time and session index that later canShow checks read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using UnityEngine;
namespace CA
{

    /// <summary>
    /// All state is static, so the first access to any member runs the static constructor, which
    /// also spawns the CloudAtlasMono object.
    /// </summary>
    public class CloudAtlas
    {
        /// <summary>
        /// Helper component that runs coroutines and carries callbacks from the web-request thread
        /// onto the main thread.
        /// </summary>
        private static CloudAtlasMono _mono;
        /// <summary>
        /// _texture is the orientation-specific banner and _icon the app icon; hasCachedAd needs
        /// both to be non-null.
        /// </summary>
        private static Texture2D _texture, _icon;
        private static Display _display;
        private static AdInfo _adInfo;
        /// <summary>
        /// Raised at the end of DownloadAll, and only when both images ended up loaded.
        /// </summary>
        public static event Action onAdCached;
        /// <summary>
        /// Receives an exception message, a stack trace or a download error text, depending on
        /// where the failure happened.
        /// </summary>
        public static event Action<string> onRequestError;
        public static event Action onAdClicked;

        /// <summary>
        /// Optional analytics hook; PostEvent passes it the events "sendGetad" and "getad" with
        /// channel and package attributes, and does nothing when it is unset.
        /// </summary>
        public static Action<string, Dictionary<string, string>> eventLogger;

        static void PostEvent(string eventID,Dictionary<string,string> attributes)
        {
            eventLogger?.Invoke(eventID, attributes);
        }
        static CloudAtlas()
        {
            // Four seconds pass before Display starts fading out; a value of zero or less turns
            // the fade off.
            autoDisappearSeconds = 4;
            // Creating the object runs CloudAtlasMono.Awake, which adds one to the persisted
            // session count, so each process start counts as a session.
            _mono = new GameObject("CloudAtlas").AddComponent<CloudAtlasMono>();
            // Request's success path clears this flag and Show sets it, so after a show a restart
            // leaves adInfo null until a new Request succeeds.
            if(!IsLastShowed)
            {
                // Null means no response was ever saved; the images then stay null and hasCachedAd
                // is false.
                var json = Database.LoadResponse();
                if (json == null)
                {
                    return;
                }
                try
                {
                    _adInfo = JsonUtility.FromJson<AdInfo>(json);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    return;
                }
                if (_adInfo == null)
                {
                    return;
                }
                if (IsPortrait)
                {
                    // Images are read from the disk cache keyed by their URL, and a missing file
                    // yields null.
                    _texture = Database.Load(_adInfo.imageHorizontal);
                }
                else
                {
                    _texture = Database.Load(_adInfo.imageVertical);
                }
                _icon = Database.Load(_adInfo.icon);
            }
        }
        public static AdInfo adInfo { get { return _adInfo; } }
        public static Texture2D texture { get { return _texture; } }
        public static Texture2D icon { get { return _icon; } }

        /// <summary>
        /// Stored in PlayerPrefs as 0 or 1, so it survives restarts.
        /// </summary>
        static bool IsLastShowed
        {
            get { return PlayerPrefs.GetInt("CA_LAST_SHOWED", 0) == 1; }
            set { PlayerPrefs.SetInt("CA_LAST_SHOWED", value ? 1 : 0); }
        }
        /// <summary>
        /// Application.identifier is cached after its first read and is used both in the request
        /// path and in the analytics attributes.
        /// </summary>
        static string _bundeID = null;
        public static string bundleIdentifier
        {
            get
            {
                if (_bundeID != null)
                {
                    return _bundeID;
                }
                _bundeID = Application.identifier;
                return _bundeID;
            }
        }
        /// <summary>
        /// The device's system language becomes the lan query value.
        /// </summary>
        public static void Request(string channel)
        {
            Request(channel, Application.systemLanguage);
        }
        /// <summary>
        /// Only one request runs at a time: a call made while _isFetching is true returns with no
        /// error and no callback.
        /// </summary>
        public static void Request(string channel, SystemLanguage lan)
        {
            if (_isFetching)
            {
                return;
            }
            _isFetching = true;
            try
            {
                Debug.Log(string.Format("Start Request Cloud Atlas, channel = {0},lan = {1}", channel, lan));
                // The bundle identifier and channel form the path, and the language enum goes into
                // the query by its name, for example English.
                var req = WebRequest.Create(string.Format("https://adserver.example/index.php/cloud/atlas/{0}/{1}?lan={2}", bundleIdentifier, channel, lan));
                req.Method = "GET";
                var eventID = $"sendGetad";
                var attributes = new Dictionary<string, string>();
                attributes.Add("channel", channel);
                attributes.Add("package", bundleIdentifier);
                PostEvent(eventID, attributes);
                // This callback runs on a thread-pool thread, so each step that touches Unity
                // objects, events or coroutines is queued through RunOnUnityThread and runs in the
                // next Update.
                req.BeginGetResponse(ar=>
                {
                    // Cleared as soon as a response arrives; DownloadAll clears it again on each
                    // of its exit paths.
                    _isFetching = false;
                    HttpWebResponse rsp;
                    try
                    {
                        rsp = req.EndGetResponse(ar) as HttpWebResponse;
                    }
                    catch (System.Exception e)
                    {
                        Debug.LogException(e);
                        // A failed request reports the message and skips the getad event.
                        // HttpWebRequest raises a non-success HTTP status here as a WebException.
                        _mono.RunOnUnityThread(() => CallError(e.Message));
                        return;
                    }
                    var stream = rsp.GetResponseStream();
                    var reader = new StreamReader(stream, Encoding.UTF8);
                    // The whole body is read as UTF-8 before it is parsed.
                    var rspString = reader.ReadToEnd();
                    reader.Close();
                    Debug.Log(rspString);
                    try
                    {
                        var adInfo = JsonUtility.FromJson<AdInfo>(rspString);
                        // An empty or missing id means the server has no ad. The current ad is
                        // dropped, no error is raised, and the JSON saved earlier stays on disk.
                        if (string.IsNullOrEmpty(adInfo.id))
                        {
                            _adInfo = null;
                        }
                        else
                        {
                            // The JSON is saved and the shown flag cleared on the main thread, so
                            // a later restart restores this ad.
                            _mono.RunOnUnityThread(() =>
                            {
                                _adInfo = adInfo;
                                Database.SaveResponse(rspString);
                                IsLastShowed = false;
                                string image;
                                if (IsPortrait)
                                {
                                    image = adInfo.imageHorizontal;
                                }
                                else
                                {
                                    image = adInfo.imageVertical;
                                }
                                var icon = adInfo.icon;
                                // DownloadAll runs on _mono, so it depends on that object staying
                                // alive, which DontDestroyOnLoad ensures.
                                _mono.StartCoroutine(DownloadAll(image, icon));
                            });
                        }
                    }
                    catch (System.Exception e)
                    {
                        _adInfo = null;
                        Debug.LogException(e);
                        _mono.RunOnUnityThread(() => CallError(e.Message));
                    }

                    // Queued after both the success and the error branch, so the getad event with
                    // the HTTP status is posted for every response that arrived, including empty
                    // and unparseable ones. The response is closed inside this action.
                    _mono.RunOnUnityThread(()=>
                    {
                        var eventID = $"getad";
                        var attributes = new Dictionary<string, string>();
                        attributes.Add("retCode", rsp.StatusCode.ToString());
                        rsp.Close();
                        attributes.Add("channel", channel);
                        attributes.Add("package",bundleIdentifier);
                        PostEvent(eventID, attributes);
                    });
                }, null);
            }
            catch (System.Exception e)
            {
                // This covers failures while building or starting the request; here onRequestError
                // gets the stack trace rather than the message.
                Debug.LogException(e);
                _isFetching = false;
                CallError(e.StackTrace);
            }
        }
        /// <summary>
        /// Empty string when no ad is loaded, otherwise the package name from the response.
        /// </summary>
        public static string featureAppBundleIdentifier
        {
            get
            {
                if (_adInfo == null)
                {
                    return "";
                }
                return _adInfo.package;
            }
        }
        static void CallError(string error)
        {
            if (onRequestError != null)
            {
                onRequestError(error);
            }
        }
        /// <summary>
        /// Decided from the current screen size; a square screen counts as landscape.
        /// </summary>
        static bool IsPortrait { get { return Screen.width < Screen.height; } }
        static bool _isFetching = false;
        public static bool isFetching { get { return _isFetching; } }

        /// <summary>
        /// Downloads the banner and then the icon, each waiting for the previous one to finish. If
        /// either URL is empty, it stops before any download, reports an error and leaves the old
        /// textures in place.
        /// </summary>
        static System.Collections.IEnumerator DownloadAll(string imageURL, string iconURL)
        {
            if (string.IsNullOrEmpty(imageURL))
            {
                Debug.LogError("Image link url is empty");
                CallError("Image link url is empty");
                _isFetching = false;
                yield break;
            }
            if (string.IsNullOrEmpty(iconURL))
            {
                CallError("Icon link url is empty");

                _isFetching = false;
                yield break;
            }
            // The callback assigns even when the download failed, so a failure sets the texture to
            // null and hasCachedAd turns false.
            yield return _mono.StartCoroutine(DownloadImage(imageURL, (obj) => 
            {
                _texture = obj;
            }));
            yield return _mono.StartCoroutine(DownloadImage(iconURL, (icon) => 
            {
                _icon = icon;
            }));
            _isFetching = false;
            // With a failed download only the error callback fires, because onAdCached needs both
            // textures to be non-null.
            if (hasCachedAd && onAdCached != null)
            {
                onAdCached();
            }
        }
        /// <summary>
        /// Checks the disk cache keyed by the escaped URL first and finishes at once on a hit;
        /// otherwise it downloads the image, saves it as JPG and passes the texture on. On a
        /// download error onRequestError fires first, then onCompleted receives null.
        /// </summary>
        static System.Collections.IEnumerator DownloadImage(string url, Action<Texture2D> onCompleted)
        {
            if (Database.Exist(url))
            {
                Debug.Log("Already exist image in cache");
                var tex = Database.Load(url);
                onCompleted(tex);
            }
            else
            {
                var www = new WWW(url);
                yield return www;
                if (!string.IsNullOrEmpty(www.error))
                {
                    CallError(www.error);
                    onCompleted(null);
                }
                else
                {
                    var tex = www.texture;
                    Database.Save(url, tex);
                    onCompleted(tex);
                }
            }
        }

        /// <summary>
        /// Minimum hours since the last show of the same package, default 2; canShow needs strictly
        /// more than this.
        /// </summary>
        static float _internalHour = 2;
        public static float internalHour
        {
            private get { return _internalHour; }
            set { _internalHour = value; }
        }
        /// <summary>
        /// Minimum number of sessions since the last show of any ad; the default 0 never blocks.
        /// </summary>
        static int _internalSession = 0;
        public static int internalSessions
        {
            get { return _internalSession; }
            set { _internalSession = value; }
        }
        /// <summary>
        /// With the default 2, canShow stays false until the persisted session count reaches 2.
        /// </summary>
        static int _initSilentSessionCount = 2;
        /// <summary>
        /// 第几次进入游戏开始展示，不包含此次
        /// </summary>
        public static int initSilentSessionCount
        {
            get { return _initSilentSessionCount; }
            set { _initSilentSessionCount = value; }
        }
        /// <summary>
        /// 自动在此时间后隐藏
        /// </summary>
        public static float autoDisappearSeconds { get; set; }
        /// <summary>
        /// Checks in order: an ad is loaded, its package is not installed, more than internalHour
        /// hours have passed, enough sessions have passed, the silent-session count is reached, and
        /// both images are cached. Example with defaults: totalSessionCount 3, lastShowSessionIndex
        /// 1 and a last show 3 hours ago give 3 &gt; 2 hours, 3-1=2 not below 0, and 3 not below 2,
        /// so the result rests on hasCachedAd.
        /// </summary>
        public static bool canShow
        {
            get
            {
                if (_adInfo == null) return false;
                if (Database.IsInstalled(_adInfo.package))
                {
                    return false;
                }
                // A package that was never shown gets DateTime.MinValue, so the hour check passes.
                var lastTime = Database.GetLastShowTime(_adInfo.package);
                var delta = DateTime.Now - lastTime;
                if (delta.TotalHours <= _internalHour)
                {
                    return false;
                }
                // lastShowSessionIndex is kept once for all packages, so this spacing applies
                // across ads.
                if (Database.totalSessionCount - Database.lastShowSessionIndex < internalSessions)
                {
                    return false;
                }
                if (Database.totalSessionCount < initSilentSessionCount)
                {
                    return false;
                }
                return hasCachedAd;
            }
        }   
        public static bool hasCachedAd { get { return _texture != null && _icon != null; } }

        /// <summary>
        /// Does nothing when canShow is false. onHide runs after the close or download button hides
        /// the popup, but not when it fades out by itself.
        /// </summary>
        public static void Show(Action onHide = null)
        {
            if (!canShow) return;
            // The prefab for the orientation at the first show is loaded from Resources once;
            // later shows reuse it.
            if (_display == null)
            {
                _display = UnityEngine.Object.Instantiate(
                    Resources.Load<Display>(IsPortrait ? "CA_Portrait_Display" : "CA_Landscape_Display"));

            }
            Action hide = null;
            hide = () =>
            {
                Hide();
                if (onHide != null)
                {
                    onHide();
                }
            };

            _display.Setup(
                _texture,
                _icon,
                _adInfo.appName,
                _adInfo.type,
                _adInfo.desc,
                () =>
                {
                    hide();
                },
                () =>
                {
                    // Opens the download link first, then raises onAdClicked, then hides.
                    Application.OpenURL(_adInfo.download);
                    if (onAdClicked != null)
                    {
                        onAdClicked();
                    }
                    hide();
                });
            // From here on a restart will not restore this ad from disk.
            IsLastShowed = true;
            _display.Show();
            // Records the session index and the time that canShow's spacing checks read, and
            // raises a per-package show counter.
            Database.lastShowSessionIndex = Database.totalSessionCount;
            Database.MarkShowTime(_adInfo.package);
            Database.AddShowCount(_adInfo.package);
        }
        /// <summary>
        /// Assumes Show has already created _display.
        /// </summary>
        public static void Hide()
        {
            _display.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// Created once by CloudAtlas's static constructor; it survives scene loads, counts sessions
    /// and runs queued actions on the main thread.
    /// </summary>
    public class CloudAtlasMono : MonoBehaviour
    {
        private void Awake()
        {
            DontDestroyOnLoad(gameObject);
            Database.totalSessionCount += 1;
        }
        /// <summary>
        /// Written by the request thread and drained by the main thread, so both sides take the
        /// lock.
        /// </summary>
        List<Action> _actionList = new List<Action>();
        public void RunOnUnityThread(Action action)
        {
            lock (_actionList)
            {
                _actionList.Add(action);
            }
        }
        private void Update()
        {
            lock (_actionList)
            {
                // Every action queued since the last frame runs in order, and then the list is
                // emptied.
                foreach (var item in _actionList)
                {
                    item();
                }
                _actionList.Clear();
            }
        }
        /// <summary>
        /// Resuming from pause counts as a new session, so the session rules in canShow also
        /// advance when the app comes back to the foreground.
        /// </summary>
        private void OnApplicationPause(bool paused)
        {
            if (!paused)
            {
                Database.totalSessionCount += 1;
                
            }
        }
    }
    /// <summary>
    /// Shape of the server's JSON response, which JsonUtility fills by matching field names.
    /// </summary>
    [Serializable]
    public class AdInfo
    {
        public string id;
        public string package;
        public string download;
        public string imageVertical;
        public string imageHorizontal;
        public string desc;
        public string channel;
        public string appName;
        public string icon;
        public string type;
        /// <summary>
        /// Used for logging; it leaves out channel, appName, icon and type.
        /// </summary>
        public override string ToString()
        {
            return string.Format("[AdInfo]id={0},package={1},download={2},imageHorizontal={3},imageVertical={4},desc={5}",id,package,download,imageHorizontal,imageVertical,desc);
        }
    }
}
