/*
 * Sends and receives UDP datagrams as Packet objects. ClientUdp.Start creates the socket, connects
 * it to the server, reports the outcome and starts Listen. Listen keeps a single asynchronous
 * receive pending on the shared buffer. Each datagram is turned into a Packet and is either raised
 * at once on the socket callback thread or, when unity is set, queued for Update to raise on the
 * caller's thread. Errors at any step go to the inherited Error.
 */
using System;

using System.Net;
using System.Net.Sockets;



using System.Net.NetworkInformation;
using System.Net.Configuration;

namespace R.Net
{
    public class UDP : EventManager
    {
        public delegate void delReceivePacket(Packet packet, EndPoint endpoint);
        public event delReceivePacket eventReceivePacket;

        public Socket socket;
        public int port;
        public IPEndPoint ipEndpoint;
        public EndPoint endpoint;
        //buffer 8kb
        private byte[] buffer = new byte[8192];
        /// <summary>
        /// Write-only. The new array is used from the next Listen call, because a receive already
        /// pending keeps the old one.
        /// </summary>
        public int bufferLength
        {
            set
            {
                this.buffer = new byte[value];
            }
        }

        internal void Set()
        {
        }
        internal void Listen()
        {
            try
            {
                // The endpoint is passed by ref so that the completed receive can write the
                // sender's address into it.
                socket.BeginReceiveFrom(this.buffer, 0, this.buffer.Length, SocketFlags.None, ref this.endpoint, ReceivePacket, this.endpoint);
            }
            catch (Exception ex) { Error("UDP : Listen " + ex); }
        }
        private void ReceivePacket(IAsyncResult ar)
        {

            try
            {
                // After this call, endpoint holds the last sender. Send(Packet) therefore replies
                // to whoever sent most recently.
                int bytes = socket.EndReceiveFrom(ar,ref endpoint);

                if (bytes > 0)
                {
                    // Only the first `bytes` bytes of the buffer belong to this datagram.
                    Packet packet = new Packet(this.buffer, 0, bytes);
                    // Datagrams that arrive while no handler is subscribed are dropped, not
                    // queued.
                    if (this.eventReceivePacket != null)
                    {
                        if (unity)
                        {
                            AddEvent(Eventler.receivedPacket, packet, endpoint);
                        }
                        else
                            this.eventReceivePacket(packet, endpoint);
                    }
                }
                // The receive is re-armed only after the previous one completes, so only one
                // receive ever uses the buffer at a time.
                Listen();
            }
            catch (Exception ex) { Error("UDP : ReceivePacket " + ex); }

        }


        /// <summary>
        /// Call this repeatedly when unity is true. GetEvent raises error and connection events
        /// itself and returns null for them, so only received packets are dispatched here.
        /// </summary>
        public void Update()
        {
            while (LSTevents.Count > 0)
            {

                CLSevent returnEvent = GetEvent();
                if (returnEvent == null) ;
                else
                {
                    switch (returnEvent.eventName)
                    {
                        case Eventler.receivedPacket:

                            this.eventReceivePacket(returnEvent.packet, returnEvent.endpoint);

                            break;
                    }
                }
            }
        }

        public override void ResetEvent()
        {
            base.ResetEvent();
            this.eventReceivePacket = null;
        }
        public void Close()
        {
            if (socket.Connected)
            {
                socket.Shutdown(SocketShutdown.Both);
                socket.Close();
            }
        }

        public void Send(Packet paket)
        {
            try
            {
                // The target is this.endpoint: the server set in Start until a receive overwrites
                // it.
                Send(paket, this.endpoint);
            }
            catch (Exception ex) { Error("UDP : Send " + ex); }
        }
        public void Send(Packet packet,EndPoint endPoint)
        {
            try
            {
                byte[] bytes = packet.GetBuffer(false);

                // The send is asynchronous, and failures surface in SendingCompleted through
                // Error.
                socket.BeginSendTo(bytes, 0, bytes.Length, SocketFlags.None, endPoint, SendingCompleted, null);
            }
            catch (Exception ex) { Error("UDP : Send " + ex); }
        }
        private void SendingCompleted(IAsyncResult ar)
        {
            try
            {
                socket.EndSend(ar);
            }
            catch (Exception ex) { Error("UDP : SendingCompleted " + ex); }
        }
    }

    public class ClientUdp : UDP
    {
        public void Start(string ip, int port)
        {
            try
            {
                this.port = port;

                socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                ipEndpoint = new IPEndPoint(IPAddress.Parse(ip), port);
                endpoint = ipEndpoint;
                // Connecting a UDP socket sends nothing. It sets the default destination and
                // limits incoming datagrams to that peer.
                socket.Connect(ipEndpoint);

                // Success is reported right after Connect, with no round trip. If any step throws,
                // false is reported instead.
                ConnectionComplete(true);

                Set();
                Listen();
            }
            catch (Exception ex) { ConnectionComplete(false); Error("ClientUdp : Start " + ex); }
        }

    }

    /// <summary>
    /// A queued event record. Error and connection events fill obj, while received packets fill
    /// packet and endpoint.
    /// </summary>
    internal class CLSevent{
        public Eventler eventName;
        public EndPoint endpoint;

        public object obj;
        public Packet packet;
    }
}
