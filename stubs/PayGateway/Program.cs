using System;
using System.Threading;

namespace PayGateway
{
    /// <summary>
    /// PayGateway.exe port vendorSn vendorKey caiboApp caiboKey fubeiAppId fubeiSecret:
    /// serves the stand-in gateways on 127.0.0.1:port until the process ends.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            if (args.Length != 7)
            {
                Console.Error.WriteLine("usage: PayGateway.exe port vendorSn vendorKey caiboApp caiboKey fubeiAppId fubeiSecret");
                Environment.Exit(2);
            }
            new Gateway(int.Parse(args[0]), args[1], args[2], args[3], args[4], args[5], args[6]).Start();
            Console.WriteLine("PayGateway on http://127.0.0.1:" + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
