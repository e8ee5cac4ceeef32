/*
 * Names the kinds of notices the socket classes queue for Update.
 */
using System.Net.Sockets;

namespace R.Net
{
    internal enum Eventler
    {
        error,
        connectionComplete,
        disconnection,
        receivedConnection,
        receivedPacket
    }
}
