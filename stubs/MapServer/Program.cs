// The plain stand-in of the game's map and content server: the command line start.
// Usage: MapServer [port]   (port 0 or none picks a free port)
using System;

namespace MapServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 0;
            if (args.Length > 0)
                port = int.Parse(args[0]);

            int actual = Server.Start(Server.DefaultDataDir, port);
            Console.Out.WriteLine("listening on 127.0.0.1:" + actual);
            Console.Out.Flush();

            // Serves until standard input closes (or the process is killed).
            while (Console.In.ReadLine() != null) { }

            Server.Stop();
            return 0;
        }
    }
}
