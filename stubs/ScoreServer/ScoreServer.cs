// Stand-in for the game's score server: a small HTTP server on 127.0.0.1 that answers ScoreManager's
// UploadHighscore and DownloadHighscore with the game's own Shared/ messages, encrypted as the game
// encrypts them, and keeps each user's best score in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Assets.Scripts;
using Assets.Scripts.Android;
using Assets.Scripts.Shared;
using Assets.Scripts.Utilities;

namespace Stubs
{
    public class ScoreServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();

        /// <summary>Each user's best score, by the request's User ID.</summary>
        private readonly Dictionary<string, HighscoreEntry> _best = new Dictionary<string, HighscoreEntry>();

        public ScoreServer(int port)
        {
            IngameCryptoManager.Provider = new AndroidCryptoProvider();
            Url = "http://127.0.0.1:" + port + "/";
            _listener.Prefixes.Add(Url);
            _listener.Start();
            Task.Run(Serve);
        }

        public string Url { get; }

        public void Dispose() => _listener.Close();

        private async Task Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }

                Answer(context);
            }
        }

        private void Answer(HttpListenerContext context)
        {
            var path = context.Request.Url.AbsolutePath;
            var reply = string.Empty;
            if (context.Request.HttpMethod != "POST" || !(path.EndsWith("/UploadHighscore") || path.EndsWith("/DownloadHighscore")))
            {
                context.Response.StatusCode = 404;
            }
            else
            {
                try
                {
                    // The body is "=" and the URL-escaped Base64 of the encrypted XML request.
                    var body = new StreamReader(context.Request.InputStream).ReadToEnd();
                    var data = IngameCryptoManager.Decrypt(Convert.FromBase64String(WebUtility.UrlDecode(body.TrimStart('='))));
                    if (path.EndsWith("/UploadHighscore"))
                    {
                        Upload(XmlSerializationHelper.Deserialize<UploadHighscoreRequest>(data));
                    }
                    else
                    {
                        reply = Download(XmlSerializationHelper.Deserialize<DownloadHighscoreRequest>(data));
                    }
                }
                catch (Exception)
                {
                    context.Response.StatusCode = 400;
                }
            }

            using (var writer = new StreamWriter(context.Response.OutputStream))
            {
                writer.Write(reply);
            }
        }

        private void Upload(UploadHighscoreRequest request)
        {
            lock (_best)
            {
                if (!_best.TryGetValue(request.User.UserID, out var entry) || request.Score.Score > entry.Score)
                {
                    entry = new HighscoreEntry { Score = request.Score.Score, Level = request.Score.Level, SinceUtc = DateTime.UtcNow };
                    _best[request.User.UserID] = entry;
                }

                entry.UserName = request.User.UserName;
            }
        }

        /// <summary>The sender's rank among the best scores (-1 without one) and the top 50.</summary>
        private string Download(DownloadHighscoreRequest request)
        {
            lock (_best)
            {
                if (_best.TryGetValue(request.User.UserID, out var own))
                {
                    own.UserName = request.User.UserName;
                }

                var ranked = _best.Values.OrderByDescending(e => e.Score).ThenBy(e => e.SinceUtc).ToList();
                for (var i = 0; i < ranked.Count; i++)
                {
                    ranked[i].Rank = i + 1;
                }

                var response = new DownloadHighscoreResponse
                {
                    CurrentRank = own == null ? -1 : own.Rank,
                    Top50 = ranked.Take(50).ToList()
                };
                return Convert.ToBase64String(IngameCryptoManager.Encrypt(XmlSerializationHelper.Serialize(response)));
            }
        }
    }
}
