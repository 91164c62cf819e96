/*
 * Talks to the game's ranking server over HTTP. It fetches the pass-count and daily-challenge
 * leaderboards and the daily challenge, and it uploads pass counts, daily times and player names.
 * Each call builds a request with Http.Create, fills a URL template from URLS or a form body, and
 * hands a completion handler to OnCompleted. That handler turns a transport error or a JSON parse
 * exception into a result object with success false and the error text; otherwise it passes on the
 * object JsonUtility parsed, so callers check one success flag either way. Score values are
 * RSA-encrypted with GameConstant.publicKey before upload, and the nested [Serializable] classes
 * mirror the response JSON.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using SelleNix.Crypt;

public class GameNet
{
    /// <summary>
    /// True when the device reports any reachability, such as Wi-Fi or carrier data; it says
    /// nothing about whether the server itself answers.
    /// </summary>
    public static bool isNetworkOn
    {
        get
        {
            return Application.internetReachability != NetworkReachability.NotReachable;
        }
    }
    public static void GetRank(string uid, int hard, Action<PassRankResult> onDone)
    {
        // Fills {0} and {1} of the template: uid "abc" and hard 2 give getRank?uid=abc&hard=2.
        string url = string.Format(URLS.GetRank, uid, hard);
        var request = Http.Create().Get(url);
        request.OnCompleted(http =>
        {
            // A transport failure never reaches the parser; the callback gets a failure result
            // carrying the HTTP error text instead.
            if (http.hasError)
            {
                Debug.LogErrorFormat("GetRank Error:{0}", http.error);
                onDone.Invoke(new PassRankResult { success = false, error = http.error });
            }
            else
            {
                // JsonUtility maps JSON keys onto the public fields of PassRankResult by name; a
                // malformed body throws and is caught below, so the caller still receives a result
                // object.
                try
                {
                    Debug.Log(http.responseText);
                    var result = JsonUtility.FromJson<PassRankResult>(http.responseText);
                    onDone.Invoke(result);
                }
                catch (Exception e)
                {
                    Debug.LogException(exception: e);
                    onDone.Invoke(new PassRankResult { success = false, error = e.Message });
                }
            }
        });
    }

    /// <summary>
    /// 上传通关数
    /// </summary>
    public static void UploadPass(string uid, int hard, int totalPass, Action<CommonResult> onDone)
    {
        // The pass count is sent only as an RSA ciphertext of its decimal string, so 37 is
        // encrypted as "37"; uid and hard go as plain form fields.
        var request = Http.Create().SetFormData("uid", uid)
                .SetFormData("hard", hard)
                .SetFormData("value", CryptUtil.RSAEncrypt(GameConstant.publicKey, totalPass.ToString()))
                .SetContentType("application/x-www-form-urlencoded;charset=utf-8");
        request.Post(URLS.UpdatePass)
                .OnCompleted(http =>
                {
                    Debug.Log(http.responseText);
                    if (http.hasError)
                    {
                        onDone.Invoke(new CommonResult { success = false, error = http.error });
                    }
                    else
                    {
                        try
                        {
                            var result = JsonUtility.FromJson<CommonResult>(http.responseText);
                            onDone.Invoke(result);
                        }
                        catch (Exception e)
                        {
                            Debug.LogException(exception: e);
                            onDone.Invoke(new CommonResult { success = false, error = e.Message });
                        }
                    }
                });
    }

    /// <summary>
    /// 获取每日挑战排行
    /// </summary>
    public static void GetDailyRank(string uid, int dayIndex, int hard, Action<DailyRankResponse> onDone)
    {
        // The three placeholders are filled in order with uid, dayIndex and hard, so ("abc", 12,
        // 2) yields getDailyRank?uid=abc&dayIndex=12&hard=2.
        string url = string.Format(URLS.GetDailyRank, uid, dayIndex, hard);
        var request = Http.Create().Get(url);
        request.OnCompleted(http =>
        {
            if (http.hasError)
            {
                Debug.LogErrorFormat("GetDailyRank Error: {0}", http.error);
                onDone.Invoke(new DailyRankResponse { success = false, error = http.error });
            }
            else
            {
                try
                {
                    Debug.Log(http.responseText);
                    var result = JsonUtility.FromJson<DailyRankResponse>(http.responseText);
                    onDone.Invoke(result);
                }
                catch (Exception e)
                {
                    Debug.LogException(exception: e);
                    onDone.Invoke(new DailyRankResponse { success = false, error = e.Message });
                }
            }
        });
    }
    public static void GetDaily(string uid, Action<DailyResponse> onDone)
    {
        // Only the uid goes in the query; the reply carries both the daily challenge and its rank
        // list in one payload.
        string url = string.Format(URLS.GetDaily, uid);
        var request = Http.Create().Get(url);
        request.OnCompleted(http =>
        {
            if (http.hasError)
            {
                Debug.LogErrorFormat("GetDaily Error: {0}", http.error);
                onDone.Invoke(new DailyResponse { success = false, error = http.error });
            }
            else
            {
                try
                {
                    Debug.Log(http.responseText);
                    var result = JsonUtility.FromJson<DailyResponse>(http.responseText);
                    onDone.Invoke(result);
                }
                catch (Exception e)
                {
                    Debug.LogException(exception: e);
                    onDone.Invoke(new DailyResponse { success = false, error = e.Message });
                }
            }
        });
    }

    public static void UploadDailyScore(string uid, int dayIndex, int hard, int passSeconds, Action<CommonResult> onDone)
    {
        var request = Http.Create().SetContentType("application/x-www-form-urlencoded;charset=utf-8")
                .SetFormData("uid", uid)
                .SetFormData("dayIndex", dayIndex)
                .SetFormData("hard", hard)
                .SetFormData("passSeconds", CryptUtil.RSAEncrypt(GameConstant.publicKey, passSeconds.ToString()));

        request.Post(URLS.UploadDailyScore)
                .OnCompleted(http =>
                {
                    if (http.hasError)
                    {
                        Debug.LogErrorFormat("UploadDailyScore Error: {0}", http.error);
                        onDone.Invoke(new CommonResult { success = false, error = http.error });
                    }
                    else
                    {
                        try
                        {
                            var result = JsonUtility.FromJson<CommonResult>(http.responseText);
                            onDone.Invoke(result);
                        }
                        catch (Exception e)
                        {
                            Debug.LogException(exception: e);
                            onDone.Invoke(new CommonResult { success = false, error = e.Message });
                        }
                    }
                });
    }

    /// <summary>
    /// The name is sent as a plain form field alongside the uid, without encryption.
    /// </summary>
    public static void PostUpdateName(string uid, string name, Action<CommonResult> onDone)
    {
        var request = Http.Create().SetContentType("application/x-www-form-urlencoded;charset=utf-8")
                .SetFormData("uid", uid)
                .SetFormData("name", name);
        request.Post(URLS.UpdateName)
                .OnCompleted(http =>
                {
                    if (http.hasError)
                    {
                        Debug.LogErrorFormat("PostUpdateName Error: {0}", http.error);
                        onDone.Invoke(new CommonResult { success = false, error = http.error });
                    }
                    else
                    {
                        try
                        {
                            var result = JsonUtility.FromJson<CommonResult>(http.responseText);
                            onDone.Invoke(result);
                        }
                        catch (Exception e)
                        {
                            Debug.LogException(exception: e);
                            onDone.Invoke(new CommonResult { success = false, error = e.Message });
                        }
                    }
                });
    }
    /// <summary>
    /// One row of the pass-count leaderboard: a display name and a total pass count.
    /// </summary>
    [Serializable]
    public class PassRank
    {
        public string name;
        public int totalPass;
    }

    [Serializable]
    public class PassRankResult
    {
        public bool success;
        public string error;
        public Payload payload;

        [Serializable]
        public class Payload
        {
            public List<PassRank> rankList = new List<PassRank>();
            /// <summary>
            /// Initialized to -1, a value that equals no zero-based row index in RankScene's
            /// comparison.
            /// </summary>
            public int selfRankNumber = -1;
        }
    }
    [Serializable]
    public class DailyRankResponse
    {
        public bool success;
        public string error;
        public Payload payload;

        [Serializable]
        public class Payload
        {
            /// <summary>
            /// Reuses DailyResponse.RankItem, so daily leaderboard rows have the same JSON shape as
            /// the rows inside the daily challenge response.
            /// </summary>
            public List<DailyResponse.RankItem> rankList;
            public int selfRankNumber;
        }
    }
    [Serializable]
    public class DailyResponse
    {
        public bool success;
        public string error;

        public Payload payload;

        [Serializable]
        public class RankItem
        {
            public string uid;
            public int dayIndex;
            public int hard;
            public int passTime;
            public string name;
        }

        [Serializable]
        public class Level
        {
            public string questing;
            public string answer;
        }

        [Serializable]
        public class DailyObject
        {
            public int dayIndex;
            public int hard;

            public Level level;

            /// <summary>
            /// The expiry comes in two forms: a countdown in seconds and an absolute Unix
            /// timestamp, with the timestamp held in a long.
            /// </summary>
            public int expiredRestTimeSeconds;

            public long expiredUnixTime;
        }

        [Serializable]
        public class Payload
        {
            /// <summary>
            /// Named level although it holds the whole DailyObject; the JSON key must stay "level"
            /// for JsonUtility to fill it.
            /// </summary>
            public DailyObject level;
            public List<RankItem> rankList;
            public int selfRankNumber = -1;
        }
    }

    /// <summary>
    /// Shape of the responses that carry no payload; the upload and rename calls parse into it.
    /// </summary>
    [Serializable]
    public class CommonResult
    {
        public bool success;
        public string error;
    }

    /// <summary>
    /// Templates are compile-time constants built on one host. GET entries carry {n} placeholders
    /// that string.Format fills in the calls above, while POST entries have none because their data
    /// travels in the form body.
    /// </summary>
    public static class URLS
    {
        const string HOST = "https://gameservice.example/dailysudoku";
        public const string GetRank = HOST + "/getRank?uid={0}&hard={1}";
        public const string UpdateName = HOST + "/updateName";
        public const string UpdatePass = HOST + "/uploadPassCount";
        public const string GetDaily = HOST + "/getDaily?uid={0}";
        public const string GetDailyRank = HOST + "/getDailyRank?uid={0}&dayIndex={1}&hard={2}";
        public const string UploadDailyScore = HOST + "/uploadDailyScore";
    }
}
