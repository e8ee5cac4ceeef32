/*
 * Wraps a TCP stream socket that either connects out through the second Start or adopts an already
 * accepted socket through the first, then reads length-prefixed messages in a loop. Listen peeks
 * into buffer asynchronously, and ReceivePackets reads the 4-byte length header, pulls the whole
 * message out with blocking Receive calls, wraps it in a Packet and re-arms Listen. When unity is
 * set, packet and disconnection notices go through AddEvent and are raised only when Update drains
 * them. Otherwise the handlers fire on the socket callback thread. lck serializes arming a receive
 * with finishing one.
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace R.Net
{
    public class ClientTcp : TCP
    {
        
        public delegate void del();
        public delegate void delReceivePacket(Packet packet);

        public event del eventDisconnection;
        public event delReceivePacket eventReceivePacket;

        public void Start(Socket socket)
        {
            this.socket = socket;
            Listen();
        }

        /// <summary>
        /// Replaces buffer with a new array of the given size. That size caps the largest accepted
        /// message, so set it before Start, as ServerTcp does.
        /// </summary>
        public int bufferLength
        {
            set => buffer = new byte[value];
        }
        
        public byte[] buffer = new byte[8192];

        public void Start(AddressFamily addressFamily, IPAddress ip, int port)
        {
            try
            {
                socket = new Socket(addressFamily, SocketType.Stream, ProtocolType.Tcp);
                socket.NoDelay = true;
                socket.BeginConnect(ip, port, ConnectionComplete, null);
            }

            catch (Exception e) { Error("ClientTcp : Start : " + e); }
        }

        void ConnectionComplete(IAsyncResult ar)
        {
            try
            {
                // On failure the base is told false and no receive loop is started.
                socket.EndConnect(ar);
                base.ConnectionComplete(true);
                Listen();

            }

            catch (Exception e)
            {
            	base.ConnectionComplete(false);
                Error("ClientTcp : ConnectionComplete : " + e);
            }
        }

        public object lck = new object();

        void Listen()
        {
            try
            {
                // Peek leaves the bytes in the socket, so ReceivePackets can inspect the header
                // before consuming anything. If the socket is no longer connected, the loop simply
                // stops.
                lock (lck)
                    if (socket.Connected)
                        socket.BeginReceive(buffer, 0, buffer.Length, SocketFlags.Peek, ReceivePackets, null);
            }

            catch (Exception e) { Error("ClientTcp : Listen : " + e); }
        }

        void ReceivePackets(IAsyncResult ar)
        {
            var receivedByte = 0;

            try
            {
                lock (lck)
                {
                    receivedByte = socket.EndReceive(ar);
                    if (receivedByte <= 0) throw new SocketException();

                    if (receivedByte >= 4)
                    {
                        var total    = BitConverter.ToInt32(buffer, 0);
                        // The header counts itself. A value of 100 means 4 header bytes plus 96
                        // payload bytes, and it must fit in buffer (8192 by default). An
                        // out-of-range value closes the socket, and because receivedByte is forced
                        // to 0 it is reported as a disconnection rather than an error.
                        if (total < 4 || total > buffer.Length)
                        {
                            receivedByte = 0;
                            socket.Close();
                            throw new SocketException();
                        }

                        // Blocking reads consume exactly total bytes, looping because one Receive
                        // may return fewer than asked.
                        var received = socket.Receive(buffer, 0, total, 0);
                        while (received < total) received += socket.Receive(buffer, received, total - received, 0);

                        if (eventReceivePacket != null)
                        {
                            var packet = new Packet(buffer, 4, total);
                            if (eventReceivePacket != null)
                            {
                                if (unity) AddEvent(Eventler.receivedPacket, packet);
                                else eventReceivePacket(packet);
                            }
                        }
                    }
                    
                    // Fewer than 4 peeked bytes just re-arms the peek until a full header is
                    // present.
                    Listen();
                }
            }

            catch (Exception e)
            {
                // Zero bytes means the peer closed and is reported as a disconnection. Other
                // failures after data arrived are logged.
                if (receivedByte <= 0 && eventDisconnection != null)
                {
                    if (unity) AddEvent(Eventler.disconnection);
                    else eventDisconnection();
                }

                else Error("ClientTcp : ReceivePackets : " + e);
            }
        }

        /// <summary>
        /// When unity is set, call this regularly from the thread that should see the events; it
        /// empties the whole queue in one call.
        /// </summary>
        public void Update()
        {
            while(LSTevents.Count > 0)
            {
                var returnEvent = GetEvent();
                if (returnEvent == null) continue;

                switch (returnEvent.eventName)
                {
                    case Eventler.receivedPacket: eventReceivePacket(returnEvent.packet); break;
                    case Eventler.disconnection: eventDisconnection(); break;
                }
            }
        }

        /// <summary>
        /// Also drops every subscriber to both events, on top of what the base resets.
        /// </summary>
        public override void ResetEvent()
        {
            base.ResetEvent();
            this.eventDisconnection = null;
            this.eventReceivePacket = null;
        }
    }
}
