/*
 * Converts between strings and UTF-8 bytes, creating a new encoder on each call.
 */
using System.Text;

namespace R.Process
{
    public static class Rconvert
    {
        public static byte[] strigToByte(string value)
        {
            // The default UTF8Encoding writes no byte-order mark and replaces invalid bytes with
            // U+FFFD rather than throwing.
            System.Text.UTF8Encoding utf8 = new System.Text.UTF8Encoding();
            return utf8.GetBytes(value);
        }
        public static string byteToString(byte[] value)
        {
            System.Text.UTF8Encoding utf8 = new System.Text.UTF8Encoding();
            return utf8.GetString(value);
        }
        public static string byteToString(byte[] deger, int sira, int uzunluk)
        {
            System.Text.UTF8Encoding utf8 = new System.Text.UTF8Encoding();
            // Decodes uzunluk bytes starting at offset sira.
            return utf8.GetString(deger, sira, uzunluk);
        }
    }
}
