/*
 * Sends a Packet on the socket with the Int32 length prefix that GetBuffer(true) adds, and shuts
 * down and closes the socket; an exception from either is passed to Error rather than thrown.
 */
using System;
using System.Net.Sockets;

namespace R.Net
{
    public class TCP : EventManager
    {
        public Socket socket;

        public void Send(Packet packet)
        {
            try
            {
                byte[] bytes = packet.GetBuffer(true);

                socket.Send(bytes, 0, bytes.Length, SocketFlags.None);
            }
            catch (Exception ex) { Error("TCP : Send " + ex); }
        }

        public void Close()
        {
            try
            {
                if (socket.Connected) socket.Shutdown(SocketShutdown.Both);
                socket.Close();
            }
            catch (Exception ex) { Error("TCP : Close " + ex); }
        }
    }
}
