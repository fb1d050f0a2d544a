// Entry point of the ticketing server stand-in: TicketServer.exe [port] [data file] [log file].
using System;
using System.IO;
using System.Threading;

namespace TicketServerStandIn
{
    static class Program
    {
        static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8089;
            string data = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.txt");
            var server = new TicketServer { Trace = Console.Out };
            server.Start(port, data, args.Length > 2 ? args[2] : null);
            Console.WriteLine("Servidor de entradas (stand-in) en http://127.0.0.1:" + port + "/  datos: " + data + "  validaciones: " + server.LogFile);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
