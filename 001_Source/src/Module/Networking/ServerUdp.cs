/*
 * Binds an IPv4 datagram socket to every local address on the given port and stores that endpoint
 * in the base fields. It then reports success and runs the base Set and Listen.
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace R.Net
{
	public class ServerUdp : UDP
	{
		public void Start(int port)
		{
		    try
		    {
                this.port = port;
		        socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                ipEndpoint = new IPEndPoint(IPAddress.Any, port);
		        endpoint = ipEndpoint;
                socket.Bind(ipEndpoint);
		        ConnectionComplete(true);
                Set();
				Listen();
			}

		    catch (Exception e)
		    {
		        ConnectionComplete(false);
		        Error("ServerUdp : Start " + e);
		    }
        }
	}
}
