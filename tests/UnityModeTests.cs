/*
 * Checks that network objects with unity set hold their events until Update is called, then raise
 * them on the calling thread. One test runs a TCP server, client and UDP server on the same
 * loopback port. It asserts nothing is raised before each Update, then checks the order of events.
 * It then covers the accepted connection's packet and disconnection, and a second server failing
 * on the taken port. Every handler records through Raise into one shared list.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using R.Net;
using Xunit;

public class UnityModeTests
{
    readonly List<string> raised = new List<string>();
    /// <summary>
    /// Raise compares against this, so a handler run on a socket thread fails the test.
    /// </summary>
    readonly int testThread = Thread.CurrentThread.ManagedThreadId;

    void Raise(string name)
    {
        Assert.Equal(testThread, Thread.CurrentThread.ManagedThreadId);
        raised.Add(name);
    }

    // Calls update until the handlers have raised `count` events in all
    void UpdateUntil(int count, Action update)
    {
        // Bounded at 500 rounds of 10 ms, roughly five seconds, before the assert reports the
        // count reached.
        for (int i = 0; i < 500 && raised.Count < count; i++) { update(); Thread.Sleep(10); }
        Assert.Equal(count, raised.Count);
    }

    [Fact]
    public void EventsWaitForUpdateOnTheCallersThread()
    {
        int port = TcpTests.FreePort();
        var server = new ServerTcp { unity = true };
        ClientTcp serverSide = null;
        server.eventConnectionComplete += ok => Raise("server " + ok);
        server.eventReceiveConnection += c => { serverSide = c; Raise("connection"); };
        server.Start(AddressFamily.InterNetwork, IPAddress.Loopback, port);
        var client = new ClientTcp { unity = true };
        client.eventConnectionComplete += ok => Raise("client " + ok);
        client.Start(AddressFamily.InterNetwork, IPAddress.Loopback, port);
        var udp = new ServerUdp { unity = true };
        udp.eventReceivePacket += (p, e) => Raise("udp " + p.GetBuffer(false).Length);
        udp.Start(port);
        new UdpClient().Send(new byte[3], 3, "127.0.0.1", port);

        // Gives background I/O time to finish, so an empty list shows events are queued.
        Thread.Sleep(300);
        Assert.Empty(raised);
        UpdateUntil(1, client.Update);
        // Server's Update drains both its completion and connection events, taking the count from
        // 1 to 3.
        UpdateUntil(3, server.Update);
        UpdateUntil(4, udp.Update);
        Assert.Equal(new[] { "client True", "server True", "connection", "udp 3" }, raised);

        // Set before sending so the packet and disconnection wait for this connection's Update.
        serverSide.unity = true;
        serverSide.eventReceivePacket += p => Raise("packet " + p.GetBuffer(false).Length);
        serverSide.eventDisconnection += () => Raise("disconnection");
        client.Send(TcpTests.NewPacket("four"));
        client.Close();
        Thread.Sleep(300);
        Assert.Equal(4, raised.Count);
        UpdateUntil(6, serverSide.Update);
        Assert.Equal(new[] { "packet 4", "disconnection" }, raised.GetRange(4, 2));

        var second = new ServerTcp { unity = true };
        second.eventError += e => Raise("error");
        second.eventConnectionComplete += ok => Raise("second " + ok);
        second.Start(AddressFamily.InterNetwork, IPAddress.Loopback, port);
        // The failed bind on the used port raises nothing until Update.
        Assert.Equal(6, raised.Count);
        second.Update();
        Assert.Equal(new[] { "error", "second False" }, raised.GetRange(6, 2));

        second.ResetEvent();
        second.Start(AddressFamily.InterNetwork, IPAddress.Loopback, port);
        second.Update();
        Assert.Equal(8, raised.Count);
    }
}
