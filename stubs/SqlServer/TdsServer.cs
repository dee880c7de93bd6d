// A stand-in for SQL Server (which can't be had here) that speaks just enough TDS for
// W_2_DatabaseOperations, written from the MS-TDS specification. This file: the listener on
// 127.0.0.1 that tests start in-process and Program starts on its own.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SqlServerStandIn
{
    /// <summary>
    /// Listens on 127.0.0.1 and answers each connection on its own background thread. The rows
    /// are kept in memory for the server's lifetime and shared by all its connections.
    /// </summary>
    public sealed class TdsServer : IDisposable
    {
        private readonly Database database;
        private readonly int requestedPort;
        private readonly List<TcpClient> clients = new List<TcpClient>();
        private readonly object clientsGate = new object();
        private TcpListener listener;
        private Thread acceptThread;
        private volatile bool stopping;
        private int lastSpid = 50;

        /// <summary>Loads the schema file; port 0 picks a free port when the server starts.</summary>
        public TdsServer(string schemaPath, int port = 0)
        {
            database = new Database(schemaPath);
            requestedPort = port;
        }

        /// <summary>The port listened on, known after Start.</summary>
        public int Port { get; private set; }

        public void Start()
        {
            if (listener != null) { throw new InvalidOperationException("The server has already been started."); }
            listener = new TcpListener(IPAddress.Loopback, requestedPort);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            acceptThread = new Thread(Accept) { IsBackground = true, Name = "SQL Server stand-in listener" };
            acceptThread.Start();
        }

        private void Accept()
        {
            while (!stopping)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception e) when (e is SocketException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    return;
                }
                client.NoDelay = true;
                lock (clientsGate)
                {
                    if (stopping) { client.Dispose(); return; }
                    clients.Add(client);
                }
                var connection = new TdsConnection(client, database, Interlocked.Increment(ref lastSpid));
                var thread = new Thread(() =>
                {
                    connection.Run();
                    lock (clientsGate) { clients.Remove(client); }
                }) { IsBackground = true, Name = "SQL Server stand-in connection" };
                thread.Start();
            }
        }

        /// <summary>Stops listening and closes every open connection.</summary>
        public void Stop()
        {
            stopping = true;
            listener?.Stop();
            lock (clientsGate)
            {
                foreach (var client in clients) { client.Dispose(); }
                clients.Clear();
            }
            acceptThread?.Join(TimeSpan.FromSeconds(5));
        }

        public void Dispose() => Stop();
    }
}
