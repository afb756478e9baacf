// The start: a console program that plays the engine's part for the game's scripts. It starts the
// stand-in score server (unless SCORE_SERVER_URL is set), builds scene Main and reads one command a
// line from standard input.
using System;
using System.Net;
using System.Net.Sockets;
using Stubs;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        public static void Main()
        {
            ScoreServer server = null;
            if (Environment.GetEnvironmentVariable("SCORE_SERVER_URL") == null)
            {
                server = new ScoreServer(FreePort());
                Environment.SetEnvironmentVariable("SCORE_SERVER_URL", server.Url);
            }

            var session = new Session();
            Console.WriteLine(session.Status());
            string line;
            while (!Engine.QuitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                if (line.Trim().Length > 0)
                {
                    Console.WriteLine(session.Run(line));
                }
            }

            server?.Dispose();
        }

        /// <summary>A loopback port that nothing listens on now.</summary>
        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
