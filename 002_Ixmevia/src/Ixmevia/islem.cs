/*
 * Static byte-array helpers: two overloads copy a slice out of an array, and the others build a
 * new array by joining their inputs in order, first summing lengths, then copying each piece at a
 * running offset.
 */
using System;
using System.Collections.Generic;

namespace Ixmevia
{
    public class islem
    {
        /// <summary>
        /// Copies uzunluk bytes from index sira into a new array; Array.Copy throws if the range
        /// runs past the end, e.g. length 5, sira 3, uzunluk 4.
        /// </summary>
        public static byte[] kes(byte[] veri, int sira, int uzunluk)
        {
            byte[] buffer = new byte[uzunluk];
            Array.Copy(veri, sira, buffer, 0, uzunluk);
            return buffer;
        }
        /// <summary>
        /// Copies from sira to the end, so sira equal to veri.Length gives an empty array.
        /// </summary>
        public static byte[] kes(byte[] veri, int sira)
        {
            byte[] buffer = new byte[veri.Length - sira];
            Array.Copy(veri, sira, buffer, 0, veri.Length - sira);
            return buffer;
        }

        /// <summary>
        /// The result is one byte longer than Veri2, with Veri1 at index 0.
        /// </summary>
        public static byte[] birlestir(byte Veri1, byte[] Veri2)
        {
            byte[] buffer = new byte[1 + Veri2.Length];

            buffer[0] = Veri1;
            Veri2.CopyTo(buffer, 1);

            return buffer;
        }

        public static byte[] birlestir(byte[] Veri1, List<byte[]> Veri2)
        {
            Int32 toplamBoyut = 0;
            Int32 indis = 0;

            for (int i = 0; i < Veri2.Count; i++)
            {
                toplamBoyut += Veri2[i].Length;
            }
            byte[] Veri1_2 = new byte[Veri1.Length + toplamBoyut];

            Veri1.CopyTo(Veri1_2, 0);
            // indis is the next free position; for a 3-byte Veri1 and list items of 2 and 4 bytes,
            // the items land at 3 and 5, total 9.
            indis = Veri1.Length;
            for (int i = 0; i < Veri2.Count; i++)
            {
                Veri2[i].CopyTo(Veri1_2, indis);
                indis += Veri2[i].Length;
            }
            return Veri1_2;
        }

        public static byte[] birlestir(byte[] Veri1, byte[] Veri2)
        {
            byte[] buffer = new byte[Veri1.Length + Veri2.Length];

            Veri1.CopyTo(buffer, 0);
            Veri2.CopyTo(buffer, Veri1.Length);

            return buffer;
        }

        public static byte[] birlestir(params byte[][] Veri)
        {
            // A single input is returned as is, not copied, so writes to the result also change
            // the caller's array.
            if (Veri.Length == 1)
                return Veri[0];

            // With no arguments the total stays 0 and an empty array is returned.
            Int32 toplamuzunluk = 0;
            Int32 indis = 0;

            for (int i = 0; i < Veri.Length; i++)
            {
                toplamuzunluk += Veri[i].Length;
            }
            byte[] Veri_dondur = new byte[toplamuzunluk];

            for (int i = 0; i < Veri.Length; i++)
            {
                Veri[i].CopyTo(Veri_dondur, indis);
                indis += Veri[i].Length;
            }
            return Veri_dondur;
        }

        public static byte[] birlestir(List<byte[]> Veri)
        {
            // One element returns that same array; an empty list gives an empty array.
            if (Veri.Count == 1)
                return Veri[0];

            Int32 toplamuzunluk = 0;
            Int32 indis = 0;

            for (int i = 0; i < Veri.Count; i++)
            {
                toplamuzunluk += Veri[i].Length;
            }
            byte[] Veri_dondur = new byte[toplamuzunluk];

            for (int i = 0; i < Veri.Count; i++)
            {
                Veri[i].CopyTo(Veri_dondur, indis);
                indis += Veri[i].Length;
            }
            return Veri_dondur;
        }
    }
}
