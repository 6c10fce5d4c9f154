// Stands in for a real IEC 62056-21 meter reached over TCP: the console start of MeterServer.
using System;
using System.Threading;

namespace MeterStandIn
{
    public static class Program
    {
        /// <summary>mono MeterStandIn.exe &lt;port&gt; &lt;datafile&gt; [--modem]</summary>
        public static int Main(string[] args)
        {
            int port;
            if (args.Length < 2 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: mono MeterStandIn.exe <port> <datafile> [--modem]");
                return 2;
            }
            bool modem = args.Length > 2 && args[2] == "--modem";
            var server = new MeterServer();
            server.Start(port, args[1], modem);
            Console.WriteLine("MeterStandIn listening on 127.0.0.1:{0}{1}", server.Port, modem ? " (modem mode)" : "");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
