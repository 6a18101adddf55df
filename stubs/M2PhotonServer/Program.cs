// A stand-in for the game server "M2PhotonServer", not rebuilt: the console program. It listens on
// 127.0.0.1:5055, or on the ip:port given as its argument (port 0 picks a free one), until it is stopped.
using System;
using System.Threading;

namespace M2PhotonServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            GameServer server = new GameServer();
            string hostPort = args.Length > 0 ? args[0] : "127.0.0.1:5055";
            server.Start(hostPort);
            string host = hostPort.LastIndexOf(':') < 0 ? hostPort : hostPort.Substring(0, hostPort.LastIndexOf(':'));
            Console.WriteLine("M2PhotonServer listening on " + host + ":" + server.Port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
