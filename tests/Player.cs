using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using Assets.Scripts;
using Host;
using Stubs;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The game started by the host as a new player starts it: every static as in a fresh process, an
    /// empty data folder, a score server on a loopback port (the stand-in unless a test gives another),
    /// and the log captured.
    /// </summary>
    public sealed class Player : IDisposable
    {
        private readonly TextWriter _console = Console.Out;
        private readonly StringWriter _log = new StringWriter();
        private readonly IDisposable _server;

        public Player(Func<int, IDisposable> server = null)
        {
            DataPath = Directory.CreateTempSubdirectory().FullName;
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", DataPath);
            var port = Program.FreePort();
            Environment.SetEnvironmentVariable("SCORE_SERVER_URL", "http://127.0.0.1:" + port + "/");
            ResetStatics();
            _server = (server ?? (p => new ScoreServer(p)))(port);
            Console.SetOut(_log);
            Session = new Session();
        }

        public string DataPath { get; }

        public Session Session { get; private set; }

        public MainScene Scene => Session.Scene;

        public string Log => _log.ToString();

        public static IEnumerable<GameObject> Objects => Engine.World.Objects;

        /// <summary>Runs the commands and answers the last status line.</summary>
        public string Do(params string[] commands)
        {
            var status = string.Empty;
            foreach (var command in commands)
            {
                status = Session.Run(command);
            }

            return status;
        }

        /// <summary>Waits half a second at a time, up to 5 s, for a status line that holds the text.</summary>
        public string WaitFor(string text)
        {
            var status = Do("wait 0.5");
            for (var i = 0; i < 9 && !status.Contains(text); i++)
            {
                status = Do("wait 0.5");
            }

            return status;
        }

        /// <summary>Ends the program and starts it again on the same data folder.</summary>
        public void Restart()
        {
            ResetStatics();
            Session = new Session();
        }

        /// <summary>A server that answers every request with the same text.</summary>
        public static IDisposable Answering(int port, string reply)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Task.Run(async () =>
            {
                while (true)
                {
                    var context = await listener.GetContextAsync();
                    using (var writer = new StreamWriter(context.Response.OutputStream))
                    {
                        writer.Write(reply);
                    }
                }
            });
            return listener;
        }

        public void Dispose()
        {
            Console.SetOut(_console);
            _server?.Dispose();
        }

        private static void ResetStatics()
        {
            var types = new[] { typeof(GameState).Assembly, typeof(Engine).Assembly }.SelectMany(a => a.GetTypes());
            foreach (var type in types.Where(t => !t.Name.StartsWith("<") && !t.IsGenericTypeDefinition))
            {
                foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(f => !f.IsInitOnly && !f.IsLiteral))
                {
                    field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
                }
            }
        }
    }
}
