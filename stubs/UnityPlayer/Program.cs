// Stands in for starting the Unity player on the phone: options make the gameIndex, commands come from
// --commands FILE or standard input, one a line.
using System;
using System.IO;

namespace UnityPlayer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            PlayerOptions o;
            try
            {
                o = PlayerOptions.Parse(args);
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
            {
                Console.Error.WriteLine(e.Message);
                Console.Error.WriteLine("usage: UnityPlayer --root DIR --gindex G [--guid ID] [--version V] [--token T] [--user U] [--free] [--independent] [--screen WxH] [--tw N] [--en] [--flowers N] [--resources DIR] [--commands FILE]");
                return 2;
            }
            Player p = Player.Start(o);
            bool echo = o.Commands != null || Console.IsInputRedirected;
            using (TextReader input = o.Commands != null ? new StreamReader(o.Commands) : Console.In)
            {
                string line;
                while (!p.Ended && (line = input.ReadLine()) != null)
                {
                    if (echo && line.Trim().Length > 0)
                    {
                        Console.WriteLine("> " + line.Trim());
                    }
                    p.Run(line);
                }
            }
            p.Quit();
            return 0;
        }
    }
}
