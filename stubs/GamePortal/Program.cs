// Stands in for the game's web server (www.gameportal.example): starts Portal on 127.0.0.1 and serves until Ctrl+C.
// The options fill what the real server knows from its platform (flowers bought, games bought, free periods, covers).
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace GamePortal
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Portal portal;
            int port = 8090;
            string data = null, secret = Portal.DefaultSecret;
            List<Action<PortalState>> fill = new List<Action<PortalState>>();
            try
            {
                for (int i = 0; i < args.Length; i++)
                {
                    string a = args[i];
                    string v = i + 1 < args.Length ? args[++i] : throw new ArgumentException(a + " needs a value");
                    switch (a)
                    {
                        case "--port": port = int.Parse(v); break;
                        case "--data": data = v; break;
                        case "--secret": secret = v; break;
                        case "--flowers": fill.Add(s => s.Flowers[Before(v, '=')] = int.Parse(After(v, '='))); break;
                        case "--limitfree": fill.Add(s => s.LimitFreeGames.Add(v)); break;
                        case "--unlocked": fill.Add(s => s.Unlocked.Add(v)); break;
                        case "--code-state": fill.Add(s => s.CodeStates[Before(v, '=')] = int.Parse(After(v, '='))); break;
                        case "--cover": fill.Add(s => s.Covers[Before(v, '=')] = File.ReadAllBytes(After(v, '='))); break;
                        default: throw new ArgumentException("unknown option " + a);
                    }
                }
                portal = new Portal(secret, data);
                fill.ForEach(f => f(portal.State));
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is IOException)
            {
                Console.Error.WriteLine(e.Message);
                Console.Error.WriteLine("usage: GamePortal [--port N] [--data DIR] [--secret S] [--flowers UID=N] [--limitfree GINDEX] [--unlocked UID/GINDEX] [--code-state TOKEN/GINDEX=N] [--cover GINDEX=FILE]");
                return 2;
            }
            portal.Save();
            portal.Start(port);
            ManualResetEvent stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) =>
            {
                e.Cancel = true;
                stop.Set();
            };
            stop.WaitOne();
            portal.Stop();
            return 0;
        }

        static string Before(string s, char c)
        {
            int i = s.IndexOf(c);
            return i < 0 ? throw new ArgumentException("expected " + c + " in " + s) : s.Substring(0, i);
        }

        static string After(string s, char c)
        {
            return s.Substring(s.IndexOf(c) + 1);
        }
    }
}
