// A stand-in for SQL Server (which can't be had here) that speaks just enough TDS for
// W_2_DatabaseOperations, written from the MS-TDS specification. This file: the program that
// runs it alone: dotnet run --project stubs/SqlServer -- <port> <schema.sql>
using System;
using System.Threading;

namespace SqlServerStandIn
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length != 2 || !int.TryParse(args[0], out int port) || port < 0 || port > 65535)
            {
                Console.Error.WriteLine("usage: dotnet run --project stubs/SqlServer -- <port> <schema.sql>");
                return 2;
            }
            TdsServer server;
            try
            {
                server = new TdsServer(args[1], port);
                server.Start();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("SQL Server stand-in: " + e.Message);
                return 1;
            }
            // Not disposed: ProcessExit may still set it after Main has returned.
            var stop = new ManualResetEventSlim();
            using (server)
            {
                Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
                AppDomain.CurrentDomain.ProcessExit += (sender, e) => stop.Set();
                Console.WriteLine($"SQL Server stand-in listening on 127.0.0.1:{server.Port}");
                stop.Wait();
            }
            return 0;
        }
    }
}
