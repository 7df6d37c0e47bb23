// Stand-in for the game's servers (not here): a console program on 127.0.0.1.
using System;
using System.Threading;

namespace StandIn.Server
{
    public static class Program
    {
        /// <summary>--port N sets the game server's port (default: a free one). Runs until stdin closes or Ctrl-C.</summary>
        public static void Main(string[] args)
        {
            int gamePort = 0;
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--port") { gamePort = int.Parse(args[i + 1]); }
            }

            ServerHost host = ServerHost.Start(0, gamePort);
            Console.WriteLine("game server on 127.0.0.1:" + host.GamePort);
            Console.WriteLine("web server on " + host.WebUrl);

            ManualResetEventSlim done = new ManualResetEventSlim();
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; done.Set(); };
            new Thread(() => { while (Console.In.ReadLine() != null) { } done.Set(); }) { IsBackground = true }.Start();
            done.Wait();
            host.Stop();
        }
    }
}
