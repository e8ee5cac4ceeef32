/*
 * Listens for incoming TCP connections and turns each accepted socket into a ClientTcp that is
 * already reading. Start binds, allows a backlog of 20 and arms the first accept. Each
 * ReceiveConnection arms the next, forming a loop that ends when the socket is disposed. New
 * clients go to eventReceiveConnection directly or, when unity is set, are queued for Update.
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace R.Net
{
    public class ServerTcp : TCP
    {
        public    int bufferLength = 8192;
        public    int port;

        public delegate void delTcpListen(ClientTcp client);
        public event delTcpListen eventReceiveConnection;

        public void Start(AddressFamily addressFamily, IPAddress ip, int port)
        {
            try
            {
                this.port = port;
                socket = new Socket(addressFamily, SocketType.Stream, ProtocolType.Tcp);
                socket.Bind(new IPEndPoint(ip, port));
                socket.Listen(20);
                socket.NoDelay = true;
                socket.BeginAccept(ReceiveConnection, null);
				// Success is reported as soon as the first accept is armed, not when a client
				// arrives.
				ConnectionComplete(true);
            }

            catch (Exception e)
            {
            	Error("ServerTcp : Start " + e);
				ConnectionComplete(false);
            }
        }

        void ReceiveConnection(IAsyncResult ar)
        {
            try
            {
                try
                {
                    var client = new ClientTcp();
	                // The size has to be set before Start, because Start immediately begins
	                // reading into the buffer.
	                client.bufferLength = bufferLength;
					client.Start(socket.EndAccept(ar));
					if (eventReceiveConnection != null)
					{
						if (unity) AddEvent(Eventler.receivedConnection, client);
						else eventReceiveConnection(client);
					}
				}

                catch (Exception e)
                {
	                Error("ServerTcp : ReceiveConnection " + e);
                }
            }

            finally
            {
                // This sits in finally so that one failed accept does not stop the loop.
                // ObjectDisposedException means the listening socket was closed, which ends it.
                try { socket.BeginAccept(ReceiveConnection, null); }
                catch (ObjectDisposedException) { }
            }
        }

        public void Update()
        {
            while (LSTevents.Count > 0)
            {
                var returnEvent = GetEvent();
                if (returnEvent == null) continue;

                switch (returnEvent.eventName)
                {
                    case Eventler.receivedConnection: eventReceiveConnection((ClientTcp) returnEvent.obj); break;
                }
            }
        }

        public override void ResetEvent()
        {
            base.ResetEvent();
            this.eventReceiveConnection = null;
        }
    }
}
