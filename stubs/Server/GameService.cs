// Stand-in for the game's web service (GameNet.URLS): player names by uid, levels passed per difficulty and their
// rank, one daily puzzle a day and its scores and rank, answered in the JSON shapes GameNet reads. Values the game
// encrypts with Resources/key are decrypted with the private half.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace SudokuServer
{
    internal sealed class GameService
    {
        const int Difficulties = 5, RankListSize = 100, MaxNameLength = 16;
        readonly WebServer server;
        readonly RSA rsa;
        Store store { get { return server.store; } }

        public GameService(WebServer server, string privateKeyPem)
        {
            this.server = server;
            if (string.IsNullOrWhiteSpace(privateKeyPem)) return;
            rsa = RSA.Create();
            if (privateKeyPem.TrimStart().StartsWith("<")) rsa.FromXmlString(privateKeyPem);
            else rsa.ImportFromPem(privateKeyPem);
        }

        public Reply Handle(string method, string[] path, NameValueCollection args)
        {
            if (path.Length != 2 || path[0] != "dailysudoku") return null;
            switch (method + " " + path[1])
            {
                case "GET getRank": return GetRank(Arg(args, "uid"), Hard(args));
                case "POST updateName": return UpdateName(Arg(args, "uid"), Arg(args, "name"));
                case "POST uploadPassCount": return UploadPass(Arg(args, "uid"), Hard(args), Decrypt(Arg(args, "value")));
                case "GET getDaily": return GetDaily(Arg(args, "uid"));
                case "GET getDailyRank": return GetDailyRank(Arg(args, "uid"), Int(args, "dayIndex"), Hard(args));
                case "POST uploadDailyScore": return UploadDailyScore(Arg(args, "uid"), Int(args, "dayIndex"), Hard(args), Decrypt(Arg(args, "passSeconds")));
                default: return null;
            }
        }

        Reply UpdateName(string uid, string name)
        {
            name = name.Trim();
            if (name.Length == 0) return Fail("The name is empty");
            if (name.Length > MaxNameLength) return Fail("The name is longer than " + MaxNameLength + " characters");
            if (store.names.Any(n => n.Key != uid && string.Equals(n.Value, name, StringComparison.OrdinalIgnoreCase)))
                return Fail("The name \"" + name + "\" is already used");
            store.names[uid] = name;
            server.Save();
            return Ok(null);
        }

        Reply UploadPass(string uid, int hard, int? value)
        {
            if (value == null || value < 0) return Fail("Invalid pass count");
            Table(store.passes, hard)[uid] = value.Value;
            server.Save();
            return Ok(null);
        }

        Reply GetRank(string uid, int hard)
        {
            var ranks = Table(store.passes, hard).OrderByDescending(p => p.Value).ThenBy(p => p.Key, StringComparer.Ordinal).Take(RankListSize).ToList();
            return Ok(new
            {
                rankList = ranks.Select(p => new { name = Name(p.Key), totalPass = p.Value }),
                selfRankNumber = ranks.FindIndex(p => p.Key == uid),
            });
        }

        Reply GetDaily(string uid)
        {
            var now = server.clock();
            var today = now.Date;
            if (store.firstDay == null) store.firstDay = today;
            var dayIndex = (int)(today - store.firstDay.Value).TotalDays + 1;
            if (!store.dailies.TryGetValue(dayIndex, out var daily))
            {
                var seed = (int)(today.Ticks / TimeSpan.TicksPerDay);
                var hard = new Random(seed).Next(Difficulties);
                var (question, answer) = Sudoku.Generate(seed, hard);
                store.dailies[dayIndex] = daily = new Store.Daily { hard = hard, questing = question, answer = answer };
                server.Save();
            }
            var (rankList, self) = DailyRank(uid, dayIndex, daily.hard);
            return Ok(new
            {
                level = new
                {
                    dayIndex,
                    daily.hard,
                    level = new { daily.questing, daily.answer },
                    expiredRestTimeSeconds = (int)Math.Ceiling((today.AddDays(1) - now).TotalSeconds),
                },
                rankList,
                selfRankNumber = self,
            });
        }

        Reply GetDailyRank(string uid, int dayIndex, int hard)
        {
            if (!store.dailies.TryGetValue(dayIndex, out var daily) || daily.hard != hard) return Fail("There is no daily challenge " + dayIndex + " of difficulty " + hard);
            var (rankList, self) = DailyRank(uid, dayIndex, hard);
            return Ok(new { rankList, selfRankNumber = self });
        }

        Reply UploadDailyScore(string uid, int dayIndex, int hard, int? passSeconds)
        {
            if (!store.dailies.TryGetValue(dayIndex, out var daily) || daily.hard != hard) return Fail("There is no daily challenge " + dayIndex + " of difficulty " + hard);
            if (passSeconds == null || passSeconds <= 0) return Fail("Invalid pass time");
            var scores = Table(store.dailyScores, dayIndex);
            if (!scores.TryGetValue(uid, out var best) || passSeconds < best) scores[uid] = passSeconds.Value;
            server.Save();
            return Ok(null);
        }

        (List<object>, int) DailyRank(string uid, int dayIndex, int hard)
        {
            var ranks = Table(store.dailyScores, dayIndex).OrderBy(s => s.Value).ThenBy(s => s.Key, StringComparer.Ordinal).Take(RankListSize).ToList();
            var items = ranks.Select(s => (object)new { uid = s.Key, dayIndex, hard, passTime = s.Value, name = Name(s.Key) }).ToList();
            return (items, ranks.FindIndex(s => s.Key == uid));
        }

        string Name(string uid) { return store.names.TryGetValue(uid, out var name) ? name : "No name"; }

        static Dictionary<string, int> Table(Dictionary<int, Dictionary<string, int>> tables, int key)
        {
            if (!tables.TryGetValue(key, out var t)) tables[key] = t = new Dictionary<string, int>();
            return t;
        }

        /// <summary>The number the game encrypted, or null when it is no value encrypted with the public half.</summary>
        int? Decrypt(string base64)
        {
            if (rsa == null) throw new InvalidOperationException("The server has no private key");
            byte[] data;
            try { data = Convert.FromBase64String(base64); }
            catch (FormatException) { return null; }
            try { return int.TryParse(Encoding.UTF8.GetString(rsa.Decrypt(data, RSAEncryptionPadding.Pkcs1)), out var n) ? n : (int?)null; }
            catch (CryptographicException) { return null; }
        }

        static string Arg(NameValueCollection args, string name)
        {
            var v = args[name];
            if (string.IsNullOrEmpty(v)) throw new ArgumentException("Missing " + name);
            return v;
        }

        static int Int(NameValueCollection args, string name)
        {
            if (!int.TryParse(Arg(args, name), out var n)) throw new ArgumentException("Invalid " + name);
            return n;
        }

        static int Hard(NameValueCollection args)
        {
            var hard = Int(args, "hard");
            if (hard < 0 || hard >= Difficulties) throw new ArgumentException("Invalid hard");
            return hard;
        }

        static Reply Ok(object payload) { return Reply.Json(new { success = true, payload }); }
        static Reply Fail(string error) { return Reply.Json(new { success = false, error }); }
    }
}
