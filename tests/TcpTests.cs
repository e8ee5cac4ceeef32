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
    static int port = 23000;

    internal static int FreePort() { return Interlocked.Increment(ref port); }

    internal static T Wait<T>(BlockingCollection<T> items)
    {
        T item;
        Assert.True(items.TryTake(out item, 5000), "nothing arrived in 5 s");
        return item;
    }

    internal static Packet NewPacket(string text)
    {
        byte[] bytes = Rconvert.strigToByte(text);
        return new Packet(bytes, 0, bytes.Length);
    }

    // A server and a client on 127.0.0.1: the server's ClientTcp and the client exchange packets
    static ClientTcp Connect(ServerTcp server, BlockingCollection<ClientTcp> accepted, out int port)
    {
        port = FreePort();
        server.eventReceiveConnection += accepted.Add;
        server.Start(AddressFamily.InterNetwork, IPAddress.Loopback, port);
        var client = new ClientTcp();
        var connected = new BlockingCollection<bool>();
        client.eventConnectionComplete += connected.Add;
        client.Start(AddressFamily.InterNetwork, IPAddress.Loopback, port);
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

        client.Send(NewPacket("merhaba ğüş"));
        client.Send(NewPacket("second"));
        Assert.Equal("merhaba ğüş", Wait(atServer));
        Assert.Equal("second", Wait(atServer));
        serverSide.Send(NewPacket("back"));
        Assert.Equal("back", Wait(atClient));
    }
}
