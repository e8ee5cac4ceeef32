/*
 * Converts between strings and UTF-8 byte arrays in both directions, with one overload decoding
 * only part of an array.
 */
using System.Text;

namespace Ixmevia
{
    public static class cevir
    {
        static public byte[] string_byte(string Veri)
        {
            UTF8Encoding u8 = new UTF8Encoding();                   
            return u8.GetBytes(Veri);
        }

        static public string byte_string(byte[] Veri)
        {
            UTF8Encoding u8 = new UTF8Encoding();
            return u8.GetString(Veri);
        }

        static public string byte_string(byte[] Veri,int sira,int uzunluk)
        {
            UTF8Encoding u8 = new UTF8Encoding();
            // sira is the first byte index and uzunluk the byte count, so sira 2, uzunluk 3
            // decodes bytes 2 through 4.
            return u8.GetString(Veri,sira,uzunluk);
        }
    }
}
