// Stand-in for the game's web services: starts ServicesListener on 127.0.0.1 and the port given on the command line.
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = int.Parse(args[0]);
            ServicesListener listener = new ServicesListener(port);
            listener.Start();
            Console.WriteLine("Game services stand-in on http://127.0.0.1:" + port + "/ (GuidService, GlobalScores, WeeklyChallenge and the EltaNix services). Ctrl+C stops it.");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
