/*
 * Checks the R.Net TCP and UDP classes on loopback. ServerTcp hands each accepted connection on as
 * a ClientTcp through eventReceiveConnection, and each side raises eventReceivePacket for every
 * framed Packet it reads. Results arrive on other threads, so each handler adds to a
 * BlockingCollection and the test waits on it with Wait. Each test takes a new port from FreePort,
 * so no port is reused within a run. The file also holds a Main, run as its own process, that
 * closes a server and starts another on the same port.
 */
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using R.Net;
using R.Process;
using Xunit;

public class TcpTests
{
    /// <summary>
    /// Shared counter, so the first FreePort call gives 23001.
    /// </summary>
    static int port = 23000;

    /// <summary>
    /// Interlocked keeps each number distinct even when called from several threads; the port is
    /// not checked against ports already in use.
    /// </summary>
    internal static int FreePort() { return Interlocked.Increment(ref port); }

    internal static T Wait<T>(BlockingCollection<T> items)
    {
        T item;
        // TryTake waits up to 5000 ms, and a timeout fails the test with this message instead of
        // hanging.
        Assert.True(items.TryTake(out item, 5000), "nothing arrived in 5 s");
        return item;
    }

    internal static Packet NewPacket(string text)
    {
        // The text becomes UTF-8 bytes, and the whole array, from 0 to its length, is the packet
        // payload.
        byte[] bytes = Rconvert.strigToByte(text);
        return new Packet(bytes, 0, bytes.Length);
    }

    // A server and a client on 127.0.0.1: the server's ClientTcp and the client exchange packets
    static ClientTcp Connect(ServerTcp server, BlockingCollection<ClientTcp> accepted, out int port)
    {
        port = FreePort();
        // Subscribed before Start, so a connection accepted right away is not missed.
        server.eventReceiveConnection += accepted.Add;
        server.Start(AddressFamily.InterNetwork, IPAddress.Loopback, port);
        var client = new ClientTcp();
        var connected = new BlockingCollection<bool>();
        client.eventConnectionComplete += connected.Add;
        client.Start(AddressFamily.InterNetwork, IPAddress.Loopback, port);
        // eventConnectionComplete reports true once the client has connected.
        Assert.True(Wait(connected));
        return client;
    }

    [Fact]
    public void PacketsGoBothWays()
    {
        var accepted = new BlockingCollection<ClientTcp>();
        int port;
        var client = Connect(new ServerTcp(), accepted, out port);
        var serverSide = Wait(accepted);

        var atServer = new BlockingCollection<string>();
        var atClient = new BlockingCollection<string>();
        serverSide.eventReceivePacket += p => atServer.Add(Rconvert.byteToString(p.GetBuffer(false)));
        client.eventReceivePacket += p => atClient.Add(Rconvert.byteToString(p.GetBuffer(false)));

        // The two sends arrive as two packets in order, so the frames stay apart on the stream;
        // GetBuffer(false) gives the payload without the length.
        client.Send(NewPacket("merhaba ğüş"));
        client.Send(NewPacket("second"));
        Assert.Equal("merhaba ğüş", Wait(atServer));
        Assert.Equal("second", Wait(atServer));
        serverSide.Send(NewPacket("back"));
        Assert.Equal("back", Wait(atClient));
    }

    [Fact]
    public void SecondClientIsHandedOnAndClosingIsSeenByThePeer()
    {
        var accepted = new BlockingCollection<ClientTcp>();
        var server = new ServerTcp();
        int port;
        Connect(server, accepted, out port);
        Wait(accepted);
        var second = new ClientTcp();
        var closed = new BlockingCollection<bool>();
        // Closing at the peer is seen on this side as eventDisconnection.
        second.eventDisconnection += () => closed.Add(true);
        second.Start(AddressFamily.InterNetwork, IPAddress.Loopback, port);
        // The server keeps accepting after the first connection and hands the second one on as
        // well.
        var secondAtServer = Wait(accepted);

        secondAtServer.Close();
        Assert.True(Wait(closed));
    }

    [Fact]
    public void FrameTotalOutsideTheBufferClosesTheConnection()
    {
        // A frame total counts its own 4 bytes, so 2 is too small even for an empty payload, and
        // 8193 is beyond the buffer the test name refers to; each case uses a fresh server and
        // port.
        foreach (int total in new[] { 2, 8193 })
        {
            var accepted = new BlockingCollection<ClientTcp>();
            var server = new ServerTcp();
            int port = FreePort();
            server.eventReceiveConnection += accepted.Add;
            server.Start(AddressFamily.InterNetwork, IPAddress.Loopback, port);
            var raw = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            raw.Connect(IPAddress.Loopback, port);
            var serverSide = Wait(accepted);
            var closed = new BlockingCollection<bool>();
            var packets = new BlockingCollection<Packet>();
            serverSide.eventDisconnection += () => closed.Add(true);
            serverSide.eventReceivePacket += packets.Add;

            // The length field comes first, then 8 zero bytes.
            raw.Send(Rmath.byteArrayCombine(BitConverter.GetBytes(total), new byte[8]));
            // The server side drops the connection without raising any packet.
            Assert.True(Wait(closed));
            Assert.False(serverSide.socket.Connected);
            Assert.Empty(packets);
        }
    }

    [Fact]
    public void FailedStartsReportFalse()
    {
        int port = FreePort();
        new ServerTcp().Start(AddressFamily.InterNetwork, IPAddress.Loopback, port);
        var second = new ServerTcp();
        var states = new BlockingCollection<bool>();
        var errors = new BlockingCollection<string>();
        second.eventConnectionComplete += states.Add;
        second.eventError += errors.Add;
        // The first server already holds the port, so Start reports false through
        // eventConnectionComplete and raises an error text that begins with ServerTcp : Start.
        second.Start(AddressFamily.InterNetwork, IPAddress.Loopback, port);
        Assert.False(Wait(states));
        Assert.StartsWith("ServerTcp : Start", Wait(errors));

        var client = new ClientTcp();
        client.eventConnectionComplete += states.Add;
        // Nothing listens on a fresh port, so the connect fails and reports false.
        client.Start(AddressFamily.InterNetwork, IPAddress.Loopback, FreePort());
        Assert.False(Wait(states));
    }

    [Fact]
    public void ClosedServerLeavesThePortToANewOne()
    {
        // in a process of its own: the test host's legacy unhandled exception policy hides what escapes a callback
        var run = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(
            "mono", "\"" + typeof(TcpTests).Assembly.Location + "\" " + FreePort()) { UseShellExecute = false });
        // The child process gets 15 s; a failed Assert in Main throws out of it and gives a
        // nonzero exit code.
        Assert.True(run.WaitForExit(15000));
        Assert.Equal(0, run.ExitCode);
    }

    // Tests.exe: a server closed after handing a connection on, then a new server on its port
    static void Main(string[] args)
    {
        // The port is the only argument.
        int port = int.Parse(args[0]);
        var accepted = new BlockingCollection<ClientTcp>();
        var server = new ServerTcp();
        server.eventReceiveConnection += accepted.Add;
        server.Start(AddressFamily.InterNetwork, IPAddress.Loopback, port);
        // A client connects so the server has a connection to hand on before it closes.
        new ClientTcp().Start(AddressFamily.InterNetwork, IPAddress.Loopback, port);
        Wait(accepted);
        // The server closes after handing the connection on, and the sleep gives the close time to
        // finish.
        server.Close();
        Thread.Sleep(500);

        var next = new ServerTcp();
        var states = new BlockingCollection<bool>();
        next.eventConnectionComplete += states.Add;
        // A new server must bind the same port, report true, and then accept a client.
        next.Start(AddressFamily.InterNetwork, IPAddress.Loopback, port);
        Assert.True(Wait(states));
        var client = new ClientTcp();
        client.eventConnectionComplete += states.Add;
        client.Start(AddressFamily.InterNetwork, IPAddress.Loopback, port);
        Assert.True(Wait(states));
    }

    [Fact]
    public void UdpClientServerAndReply()
    {
        int port = FreePort();
        var server = new ServerUdp();
        var atServer = new BlockingCollection<string>();
        // The handler receives the sender's endpoint and replies to it, which is how the client
        // gets the reply.
        server.eventReceivePacket += (packet, endpoint) =>
        {
            atServer.Add(Rconvert.byteToString(packet.GetBuffer(false)));
            server.Send(NewPacket("reply"), endpoint);
        };
        var errors = new BlockingCollection<string>();
        server.eventError += errors.Add;
        // The server listens on the port, and the client is given the address as a string.
        server.Start(port);
        var client = new ClientUdp();
        var atClient = new BlockingCollection<string>();
        client.eventReceivePacket += (packet, endpoint) => atClient.Add(Rconvert.byteToString(packet.GetBuffer(false)));
        client.Start("127.0.0.1", port);

        client.Send(NewPacket("ping"));
        Assert.Equal("ping", Wait(atServer));
        Assert.Equal("reply", Wait(atClient));
        client.Close();
        // The server raised no error during the exchange.
        Assert.Empty(errors);
    }
}
