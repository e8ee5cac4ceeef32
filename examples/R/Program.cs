/*
 * Runs an echo demo over loopback. A TCP and a UDP server send each received Packet back to its
 * sender, and a TCP and a UDP client print what comes back. Send turns each console line into one
 * Packet and passes it to both clients, which are static so the ReadCommand callback can reach
 * them. Handlers are attached before each Start, and the TCP client gets up to five seconds to
 * connect before input is read.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using R.ConsoleProcess;
using R.DB;
using R.Net;
using R.Process;

namespace R.Example
{
    /// <summary>
    /// A caller of R: TCP and UDP servers and clients on 127.0.0.1; each typed line goes out over both and comes back.
    /// eg: R.Example.exe [tcpPort] [udpPort] [sql connection string]
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Taken when the class is first used; Print stamps each line with the time measured from
        /// it.
        /// </summary>
        static DateTime start = DateTime.Now;
        static ClientTcp clientTcp = new ClientTcp();
        static ClientUdp clientUdp = new ClientUdp();

        static void Main(string[] args)
        {
            int tcpPort = args.Length > 0 ? int.Parse(args[0]) : 15000;
            int udpPort = args.Length > 1 ? int.Parse(args[1]) : 15001;

            Rconsole.WriteLine(ConsoleColor.White, "R example: TCP " + tcpPort + ", UDP " + udpPort);
            RconsoleControl.DisableCloseButton(); // after Mono's console set-up, which takes SIGINT for itself
            RconsoleControl.ClosedEvent += ctrlType =>
            {
                Rconsole.WriteLine(ConsoleColor.Yellow, "ClosedEvent : " + ctrlType);
                return true;
            };

            // The database is queried only when a third argument gives a connection string.
            if (args.Length > 2) Query(args[2]);

            var serverTcp = new ServerTcp();
            serverTcp.eventError += Rconsole.WriteLine;
            // Each accepted client gets its own handler, which echoes on the connection the packet
            // came in on.
            serverTcp.eventReceiveConnection += client => client.eventReceivePacket += packet =>
            {
                Print(ConsoleColor.Cyan, "server TCP", packet);
                client.Send(packet);
            };
            serverTcp.Start(AddressFamily.InterNetwork, IPAddress.Loopback, tcpPort);

            var serverUdp = new ServerUdp();
            serverUdp.eventError += Rconsole.WriteLine;
            serverUdp.eventReceivePacket += (packet, endpoint) =>
            {
                Print(ConsoleColor.Magenta, "server UDP", packet);
                serverUdp.Send(packet, endpoint);
            };
            serverUdp.Start(udpPort);

            var connected = new ManualResetEvent(false);
            // The event is set whether or not the connection succeeded, and WaitOne's result is
            // not checked, so input starts either way after at most five seconds.
            clientTcp.eventConnectionComplete += successful => connected.Set();
            clientTcp.eventReceivePacket += packet => Print(ConsoleColor.Green, "client TCP", packet);
            clientTcp.Start(AddressFamily.InterNetwork, IPAddress.Loopback, tcpPort);
            connected.WaitOne(5000);
            clientUdp.eventReceivePacket += (packet, endpoint) => Print(ConsoleColor.Green, "client UDP", packet);
            clientUdp.Start("127.0.0.1", udpPort);

            Rconsole.WriteLine("Type a line to send it; Ctrl+C shows the close guard; the input's end stops.");
            try
            {
                RconsoleCommand.ReadCommand(Send);
            }
            catch (NullReferenceException) { Thread.Sleep(500); } // ReadCommand ends with the input; the last replies still print
        }

        static void Send(string command)
        {
            byte[] bytes = Rconvert.strigToByte(command);
            var packet = new Packet(bytes, 0, bytes.Length);
            clientTcp.Send(packet);
            clientUdp.Send(packet);
        }

        static void Print(ConsoleColor color, string side, Packet packet)
        {
            // GetBuffer(false) gives the payload without the length prefix, so only the typed text
            // is printed.
            Rconsole.WriteLine(color, "[" + RTime.ToTime(DateTime.Now, start) + "] " + side + " : " + Rconvert.byteToString(packet.GetBuffer(false)));
        }

        static void Query(string connectionString)
        {
            using (var sql = new MsSql(connectionString))
            {
                sql.Open();
                // DATABASE() is MariaDB/MySQL syntax, not T-SQL, so the server on the other end
                // must accept that dialect.
                sql.command.CommandText = "SELECT table_name FROM information_schema.tables WHERE table_schema = DATABASE()";
                sql.reader = sql.command.ExecuteReader();
                while (sql.reader.Read()) Rconsole.WriteLine(ConsoleColor.Cyan, "MsSql table : " + sql.reader[0]);
                sql.Close();
            }
        }
    }
}
