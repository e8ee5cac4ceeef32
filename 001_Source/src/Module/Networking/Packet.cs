using System;
using R.Process;

namespace R.Net
{
    public class Packet
    {
        private byte[] buffer;

        public Packet(byte[] buffer, int start, int end)
        {
            this.buffer = Rmath.byteArrayCut(buffer, start, end - start);
        }

        /// <summary>
        /// length: Int32 total (payload + 4) before the payload, as ClientTcp reads it
        /// </summary>
        public byte[] GetBuffer(bool length)
        {
            if (length) return Rmath.byteArrayCombine(BitConverter.GetBytes(buffer.Length + 4), buffer);
            return buffer;
        }
    }
}
