// Plain stand-in for the application server: hosts AppServerService until it is stopped.
using System;
using System.Threading;

namespace AppServerStub
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8523;
            AppServerService.Open(typeof(AppServerService), port);
            Console.WriteLine("Stand-in application server on net.tcp://localhost:" + port + "/");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
