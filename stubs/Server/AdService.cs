// Stand-in for the CloudAtlas ad server: answers an ad request (bundle, channel, language) with the AdInfo of another
// app, taking each app in turn for the requester, and serves the ad's images as PNGs drawn here.
using System;
using System.Collections.Specialized;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace SudokuServer
{
    internal sealed class AdService
    {
        sealed class App { public string package, appName, type, desc, descChinese; public uint color; }

        static readonly App[] apps =
        {
            new App { package = "com.example.sampleapp1", appName = "Block Puzzle", type = "Puzzle", desc = "Fit the blocks and clear the lines.", descChinese = "拼好方块，消除整行。", color = 0x3E8EDE },
            new App { package = "com.example.sampleapp2", appName = "Word Finder", type = "Word", desc = "Find every hidden word on the board.", descChinese = "找出棋盘上隐藏的每个单词。", color = 0x4CAF50 },
            new App { package = "com.example.sudoku", appName = "Daily Sudoku", type = "Puzzle", desc = "A new Sudoku every day.", descChinese = "每天一道新数独。", color = 0xFF6C6C },
        };
        static readonly (string kind, int width, int height)[] images = { ("vertical", 360, 640), ("horizontal", 640, 360), ("icon", 96, 96) };
        readonly WebServer server;

        public AdService(WebServer server) { this.server = server; }

        public Reply Handle(string[] path, NameValueCollection args, string origin)
        {
            // index.php/cloud/atlas/<bundle>/<channel>?lan=<SystemLanguage>
            if (path.Length == 5 && path[0] == "index.php" && path[1] == "cloud" && path[2] == "atlas") return Ad(path[3], path[4], args["lan"] ?? "", origin);
            // cloud/images/<package>/<kind>.png
            if (path.Length == 4 && path[0] == "cloud" && path[1] == "images")
            {
                var app = apps.FirstOrDefault(a => a.package == path[2]);
                var image = images.FirstOrDefault(i => i.kind + ".png" == path[3]);
                if (app != null && image.kind != null) return new Reply(200, "image/png", Png(image.width, image.height, app.color));
            }
            return null;
        }

        Reply Ad(string bundle, string channel, string lan, string origin)
        {
            var others = apps.Where(a => a.package != bundle).ToArray();
            if (others.Length == 0) return Reply.Json(new { id = "" });
            server.store.adRequests.TryGetValue(bundle, out var served);
            server.store.adRequests[bundle] = served + 1;
            server.Save();
            var app = others[served % others.Length];
            var images = origin + "/cloud/images/" + app.package + "/";
            return Reply.Json(new
            {
                id = app.package + "@" + channel,
                app.package,
                download = "https://play.google.com/store/apps/details?id=" + app.package + "&referrer=utm_source%3D" + Uri.EscapeDataString(channel),
                imageVertical = images + "vertical.png",
                imageHorizontal = images + "horizontal.png",
                desc = lan.StartsWith("Chinese") ? app.descChinese : app.desc,
                channel,
                app.appName,
                icon = images + "icon.png",
                app.type,
            });
        }

        /// <summary>An RGB PNG of the app's colour with a lighter band across the middle.</summary>
        static byte[] Png(int width, int height, uint color)
        {
            var raw = new MemoryStream();
            for (int y = 0; y < height; y++)
            {
                raw.WriteByte(0);
                var light = Math.Abs(y - height / 2) < height / 8;
                for (int x = 0; x < width; x++)
                    for (int shift = 16; shift >= 0; shift -= 8)
                    {
                        var v = (int)(color >> shift) & 0xFF;
                        raw.WriteByte((byte)(light ? (v + 255) / 2 : v));
                    }
            }
            var z = new MemoryStream();
            using (var zlib = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zlib);
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 });
            Chunk(png, "IHDR", BigEndian(width).Concat(BigEndian(height)).Concat(new byte[] { 8, 2, 0, 0, 0 }).ToArray());
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var typed = type.Select(c => (byte)c).Concat(data).ToArray();
            s.Write(BigEndian(data.Length));
            s.Write(typed);
            s.Write(BigEndian((int)Crc(typed)));
        }

        static byte[] BigEndian(int v) { return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }; }

        static uint Crc(byte[] data)
        {
            var crc = 0xFFFFFFFFu;
            foreach (var b in data)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
            }
            return ~crc;
        }
    }
}
