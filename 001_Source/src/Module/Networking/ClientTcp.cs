using System;
using System.Net;
using System.Net.Sockets;

namespace R.Net
{
    public class ClientTcp : TCP
    {
        
        public delegate void del();
        public delegate void delReceivePacket(Packet packet);
        private          del             onDisconnection;
        private          delReceivePacket onReceivePacket;

        public event del eventDisconnection
        {
            add
            {
                del tmp2;
                del tmp = this.onDisconnection;
                do
                {
                    tmp2 = tmp;
                    tmp  = System.Threading.Interlocked.CompareExchange(ref onDisconnection, (del) (tmp2 + value), tmp);
                } while (tmp != tmp2);
            }
            remove
            {
                del tmp2;
                del tmp = this.onDisconnection;
                do
                {
                    tmp2 = tmp;
                    tmp  = System.Threading.Interlocked.CompareExchange(ref onDisconnection, (del) Delegate.Remove(tmp2, value), tmp);
                } while (tmp != tmp2);
            }
        }

        public event delReceivePacket eventReceivePacket
        {
            add
            {
                delReceivePacket tmp2;
                delReceivePacket tmp = this.onReceivePacket;
                do
                {
                    tmp2 = tmp;
                    tmp  = System.Threading.Interlocked.CompareExchange(ref onReceivePacket, (delReceivePacket) (tmp2 + value), tmp);
                } while (tmp != tmp2);
            }
            remove
            {
                delReceivePacket tmp2;
                delReceivePacket tmp = this.onReceivePacket;
                do
                {
                    tmp2 = tmp;
                    tmp  = System.Threading.Interlocked.CompareExchange(ref onReceivePacket, (delReceivePacket) Delegate.Remove(tmp2, value), tmp);
                } while (tmp != tmp2);
            }
        }

        public void Start(Socket socket)
        {
            this.socket = socket;
            Listen();
        }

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
                        if (total < 4 || total > buffer.Length)
                        {
                            receivedByte = 0;
                            socket.Close();
                            throw new SocketException();
                        }

                        var received = socket.Receive(buffer, 0, total, 0);
                        while (received < total) received += socket.Receive(buffer, received, total - received, 0);

                        if (onReceivePacket != null)
                        {
                            var packet = new Packet(buffer, 4, total);
                            if (onReceivePacket != null)
                            {
                                if (unity) AddEvent(Eventler.receivedPacket, packet);
                                else onReceivePacket(packet);
                            }
                        }
                    }
                    
                    Listen();
                }
            }

            catch (Exception e)
            {
                if (receivedByte <= 0 && onDisconnection != null)
                {
                    if (unity) AddEvent(Eventler.disconnection);
                    else onDisconnection();
                }

                else Error("ClientTcp : ReceivePackets : " + e);
            }
        }

        public void Update()
        {
            while(LSTevents.Count > 0)
            {
                var clo = GetEvent();
                if (clo == null) continue;

                switch (clo.eventName)
                {
                    case Eventler.receivedPacket: onReceivePacket(clo.packet); break;
                    case Eventler.disconnection: onDisconnection(); break;
                }
            }
        }

        public override void ResetEvent()
        {
            base.ResetEvent();
            this.onDisconnection = null;
            this.onReceivePacket = null;
        }
    }
}
