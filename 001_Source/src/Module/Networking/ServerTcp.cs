using System;
using System.Net;
using System.Net.Sockets;

namespace R.Net
{
    public class ServerTcp : TCP
    {
        public    int bufferLength = 8192;
        public    int port;
		private   delTcpListen onReceiveConnection;

        public delegate void delTcpListen(ClientTcp client);
        public event delTcpListen eventReceiveConnection
		{
			add
			{
				delTcpListen tmp2;
				delTcpListen tmp = this.onReceiveConnection;
				do
				{
					tmp2 = tmp;
					tmp  = System.Threading.Interlocked.CompareExchange(ref onReceiveConnection, (delTcpListen) (tmp2 + value), tmp);
				} while (tmp != tmp2);
			}
			remove
			{
				delTcpListen tmp2;
				delTcpListen tmp = this.onReceiveConnection;
				do
				{
					tmp2 = tmp;
					tmp  = System.Threading.Interlocked.CompareExchange(ref onReceiveConnection, (delTcpListen) Delegate.Remove(tmp2, value), tmp);
				} while (tmp != tmp2);
			}
		}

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
	                client.bufferLength = bufferLength;
					client.Start(socket.EndAccept(ar));
					if (onReceiveConnection != null)
					{
						if (unity) AddEvent(Eventler.receivedConnection, client);
						else onReceiveConnection(client);
					}
				}

                catch (Exception e)
                {
	                Error("ServerTcp : ReceiveConnection " + e);
                }
            }

            finally
            {
                try { socket.BeginAccept(ReceiveConnection, null); }
                catch (ObjectDisposedException) { }
            }
        }

        public void Update()
        {
            while (LSTevents.Count > 0)
            {
                var clo = GetEvent();
                if (clo == null) continue;

                switch (clo.eventName)
                {
                    case Eventler.receivedConnection: onReceiveConnection((ClientTcp) clo.obj); break;
                }
            }
        }

        public override void ResetEvent()
        {
            base.ResetEvent();
            this.onReceiveConnection = null;
        }
    }
}
