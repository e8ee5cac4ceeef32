/*
 * Turns typed values into a binary message, sends it over a socket, and splits received payloads
 * so the values can be read back by position. Each ekle call appends one chunk to PaketVeri; in
 * duzenli and sistem mode a chunk starts with a tag byte, and otherwise it is raw bytes only.
 * Gonder stores the name, type or socket and calls PaketGonder, which writes a length, the type
 * byte and the name byte ahead of the chunks and starts an asynchronous send whose callback resets
 * the type to duzenli. GelenPaket parses incoming bytes into chunks, and the get methods then
 * index those chunks.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net.Sockets;
using UnityEngine;

namespace Ixmevia
{
    public class Paket
    {
        /// <summary>
        /// Decides the layout: duzenli and sistem write and read tagged chunks, and any other value
        /// uses untagged data at fixed offsets. It is sent as one byte, and gonderildi sets it back
        /// to duzenli after each send.
        /// </summary>
        public PaketTipi PaketTipi;
        /// <summary>
        /// Sent as a single byte, so only its low 8 bits reach the wire; for example, 300 goes out
        /// as 44.
        /// </summary>
        public int PaketAdi;
        /// <summary>
        /// Must be set, by a constructor or by Gonder(object, Socket), before sending, because
        /// PaketGonder reads Connected on it.
        /// </summary>
        public Socket SOKET;
        /// <summary>
        /// Leaves SOKET unset, so it has to be assigned before any Gonder call.
        /// </summary>
        public Paket() { }
        public Paket(Socket soket) { this.SOKET = soket; }
        public Paket(Socket soket, PaketTipi paket_tipi) { this.SOKET = soket; this.PaketTipi = paket_tipi; }

        /// <summary>
        /// Holds one entry per appended value. After GelenPaket it holds the tag-free slices in
        /// arrival order, and the sira argument of the get methods counts that order. Sending does
        /// not clear it, so Temizle is needed before building another message on the same instance.
        /// </summary>
        List<byte[]> PaketVeri = new List<byte[]>();

        /// <summary>
        /// Convert.ToByte takes the enum's numeric value and throws OverflowException outside 0 to
        /// 255. In tagged mode the tag 1 tells GelenPaket to copy one byte.
        /// </summary>
        public void ekleEnum(object veri)
        {
            if (this.PaketTipi == PaketTipi.duzenli || this.PaketTipi == PaketTipi.sistem)
                PaketVeri.Add(new byte[] { (byte)1, Convert.ToByte(veri) });
            else
                PaketVeri.Add(new byte[] { Convert.ToByte(veri) });
        }
        /// <summary>
        /// Each element becomes its own chunk, so an array of three adds three positions for the
        /// getters.
        /// </summary>
        public void ekleEnum(params object[] veri)
        {
            for (int i = 0; i < veri.Length; i++)
            {
                if (this.PaketTipi == PaketTipi.duzenli || this.PaketTipi == PaketTipi.sistem)
                    PaketVeri.Add(new byte[] { (byte)1, Convert.ToByte(veri[i]) });
                else
                    PaketVeri.Add(new byte[] { Convert.ToByte(veri[i]) });
            }
        }

        /// <summary>
        /// The tag is the value's size, 1, which GelenPaket uses directly as the number of bytes to
        /// copy.
        /// </summary>
        public void ekleByte(byte veri)
        {
            if (this.PaketTipi == PaketTipi.duzenli || this.PaketTipi == PaketTipi.sistem)
                PaketVeri.Add(new byte[] { (byte)1, veri });
            else
                PaketVeri.Add(new byte[] { veri });
        }
        /// <summary>
        /// Same per-element tag of 1 as the single-byte overload, one chunk per element.
        /// </summary>
        public void ekleByte(params byte[] veri)
        {
            for (int i = 0; i < veri.Length; i++)
            {
                if (this.PaketTipi == PaketTipi.duzenli || this.PaketTipi == PaketTipi.sistem)
                    PaketVeri.Add(new byte[] { (byte)1, veri[i] });
                else
                    PaketVeri.Add(new byte[] { veri[i] });
            }
        }

        /// <summary>
        /// Convert.ToByte maps true to 1 and false to 0, and the result is stored like a single
        /// byte.
        /// </summary>
        public void ekleBool(bool veri)
        {
            if (this.PaketTipi == PaketTipi.duzenli || this.PaketTipi == PaketTipi.sistem)
                PaketVeri.Add(new byte[] { (byte)1, Convert.ToByte(veri) });
            else
                PaketVeri.Add(new byte[] { Convert.ToByte(veri) });
        }
        public void ekleBool(params bool[] veri)
        {
            for (int i = 0; i < veri.Length; i++)
            {
                if (this.PaketTipi == PaketTipi.duzenli || this.PaketTipi == PaketTipi.sistem)
                    PaketVeri.Add(new byte[] { (byte)1, Convert.ToByte(veri[i]) });
                else
                    PaketVeri.Add(new byte[] { Convert.ToByte(veri[i]) });
            }
        }

        /// <summary>
        /// The tag is sizeof(Int16), 2, followed by the two bytes from BitConverter in machine byte
        /// order, so -1 becomes tag 2 followed by FF FF.
        /// </summary>
        public void ekleInt16(Int16 veri)
        {
            if (this.PaketTipi == PaketTipi.duzenli || this.PaketTipi == PaketTipi.sistem)
                PaketVeri.Add(islem.birlestir((byte)sizeof(Int16), BitConverter.GetBytes(veri)));
            else
                PaketVeri.Add(BitConverter.GetBytes(veri));
        }
        public void ekleInt16(params Int16[] veri)
        {
            for (int i = 0; i < veri.Length; i++)
            {
                if (this.PaketTipi == PaketTipi.duzenli || this.PaketTipi == PaketTipi.sistem)
                    PaketVeri.Add(islem.birlestir((byte)sizeof(Int16), BitConverter.GetBytes(veri[i])));
                else
                    PaketVeri.Add(BitConverter.GetBytes(veri[i]));
            }
        }

        /// <summary>
        /// Same scheme with 4 bytes: on a little-endian machine, 258 is appended as 04 02 01 00 00.
        /// </summary>
        public void ekleInt32(Int32 veri)
        {
            if (this.PaketTipi == PaketTipi.duzenli || this.PaketTipi == PaketTipi.sistem)
                PaketVeri.Add(islem.birlestir((byte)sizeof(Int32), BitConverter.GetBytes(veri)));
            else
                PaketVeri.Add(BitConverter.GetBytes(veri));
        }
        public void ekleInt32(params Int32[] veri)
        {
            for (int i = 0; i < veri.Length; i++)
            {
                if (this.PaketTipi == PaketTipi.duzenli || this.PaketTipi == PaketTipi.sistem)
                    PaketVeri.Add(islem.birlestir((byte)sizeof(Int32), BitConverter.GetBytes(veri[i])));
                else
                    PaketVeri.Add(BitConverter.GetBytes(veri[i]));
            }
        }

        /// <summary>
        /// Writes tag 8 plus the 8-byte value. In untagged mode getInt64 reads such values at
        /// offsets 0, 8, 16 and so on.
        /// </summary>
        public void ekleInt64(Int64 veri)
        {
            if (this.PaketTipi == PaketTipi.duzenli || this.PaketTipi == PaketTipi.sistem)
                PaketVeri.Add(islem.birlestir((byte)sizeof(Int64), BitConverter.GetBytes(veri)));
            else
                PaketVeri.Add(BitConverter.GetBytes(veri));
        }
        public void ekleInt64(params Int64[] veri)
        {
            for (int i = 0; i < veri.Length; i++)
            {
                if (this.PaketTipi == PaketTipi.duzenli || this.PaketTipi == PaketTipi.sistem)
                    PaketVeri.Add(islem.birlestir((byte)sizeof(Int64), BitConverter.GetBytes(veri[i])));
                else
                    PaketVeri.Add(BitConverter.GetBytes(veri[i]));
            }
        }

        /// <summary>
        /// A float is 4 bytes like an Int32, so on the wire the two differ only in which getter
        /// reads them.
        /// </summary>
        public void ekleFloat(float veri)
        {
            if (this.PaketTipi == PaketTipi.duzenli || this.PaketTipi == PaketTipi.sistem)
                PaketVeri.Add(islem.birlestir((byte)sizeof(float), BitConverter.GetBytes(veri)));
            else
                PaketVeri.Add(BitConverter.GetBytes(veri));
        }
        public void ekleFloat(params float[] veri)
        {
            for (int i = 0; i < veri.Length; i++)
            {
                if (this.PaketTipi == PaketTipi.duzenli || this.PaketTipi == PaketTipi.sistem)
                    PaketVeri.Add(islem.birlestir((byte)sizeof(float), BitConverter.GetBytes(veri[i])));
                else
                    PaketVeri.Add(BitConverter.GetBytes(veri[i]));
            }
        }

        /// <summary>
        /// An 8-byte double under tag 8, carried exactly like an Int64 or a DateTime's ticks.
        /// </summary>
        public void ekleDouble(double veri)
        {
            if (this.PaketTipi == PaketTipi.duzenli || this.PaketTipi == PaketTipi.sistem)
                PaketVeri.Add(islem.birlestir((byte)sizeof(double), BitConverter.GetBytes(veri)));
            else
                PaketVeri.Add(BitConverter.GetBytes(veri));
        }
        public void ekleDouble(params double[] veri)
        {
            for (int i = 0; i < veri.Length; i++)
            {
                if (this.PaketTipi == PaketTipi.duzenli || this.PaketTipi == PaketTipi.sistem)
                    PaketVeri.Add(islem.birlestir((byte)sizeof(double), BitConverter.GetBytes(veri[i])));
                else
                    PaketVeri.Add(BitConverter.GetBytes(veri[i]));
            }
        }

        /// <summary>
        /// A char is 2 bytes, one UTF-16 code unit, tagged with 2.
        /// </summary>
        public void ekleChar(Char veri)
        {
            if (this.PaketTipi == PaketTipi.duzenli || this.PaketTipi == PaketTipi.sistem)
                PaketVeri.Add(islem.birlestir((byte)sizeof(Char), BitConverter.GetBytes(veri)));
            else
                PaketVeri.Add(BitConverter.GetBytes(veri));
        }
        public void ekleChar(params Char[] veri)
        {
            for (int i = 0; i < veri.Length; i++)
            {
                if (this.PaketTipi == PaketTipi.duzenli || this.PaketTipi == PaketTipi.sistem)
                    PaketVeri.Add(islem.birlestir((byte)sizeof(Char), BitConverter.GetBytes(veri[i])));
                else
                    PaketVeri.Add(BitConverter.GetBytes(veri[i]));
            }
        }

        /// <summary>
        /// Tag 100 means length-prefixed: the tag, a 4-byte length, then the bytes from
        /// cevir.string_byte, so a 3-byte encoding yields 1 + 4 + 3 = 8 bytes. Only duzenli and
        /// sistem append anything here; in other types PaketVeri is left unchanged.
        /// </summary>
        public void ekleString(string veri)
        {
            byte[] byteVeri = cevir.string_byte(veri);
            if (this.PaketTipi == PaketTipi.duzenli || this.PaketTipi == PaketTipi.sistem)
                PaketVeri.Add(islem.birlestir(new byte[][] { new byte[] { (byte)100 }, BitConverter.GetBytes(byteVeri.Length), byteVeri }));
        }
        public void ekleString(params string[] veri)
        {
            for (int i = 0; i < veri.Length; i++)
            {
                byte[] byteVeri = cevir.string_byte(veri[i]);
                if (this.PaketTipi == PaketTipi.duzenli || this.PaketTipi == PaketTipi.sistem)
                    PaketVeri.Add(islem.birlestir(new byte[][] { new byte[] { (byte)100 }, BitConverter.GetBytes(byteVeri.Length), byteVeri }));
            }
        }

        /// <summary>
        /// Only Ticks are written, under tag 8, so the DateTime's Kind does not travel and
        /// getDatetime rebuilds the value from the ticks alone.
        /// </summary>
        public void ekleDatetime(DateTime veri)
        {
            if (this.PaketTipi == PaketTipi.duzenli || this.PaketTipi == PaketTipi.sistem)
                PaketVeri.Add(islem.birlestir((byte)sizeof(long), BitConverter.GetBytes(veri.Ticks)));
            else
                PaketVeri.Add(BitConverter.GetBytes(veri.Ticks));
        }
        public void ekleDatetime(params DateTime[] veri)
        {
            for (int i = 0; i < veri.Length; i++)
            {
                if (this.PaketTipi == PaketTipi.duzenli || this.PaketTipi == PaketTipi.sistem)
                    PaketVeri.Add(islem.birlestir((byte)sizeof(long), BitConverter.GetBytes(veri[i].Ticks)));
                else
                    PaketVeri.Add(BitConverter.GetBytes(veri[i].Ticks));
            }
        }
        
        /// <summary>
        /// Tag 102 is followed by x then y, 8 bytes that GelenPaket copies as one chunk. Untagged
        /// mode appends just the 8 bytes.
        /// </summary>
        public void ekleVec2(Vector2 veri)
        {
            if (this.PaketTipi == PaketTipi.duzenli || this.PaketTipi == PaketTipi.sistem)
                PaketVeri.Add(islem.birlestir(new byte[][] { new byte[] { (byte)102 }, BitConverter.GetBytes(veri.x), BitConverter.GetBytes(veri.y) }));
            else
                PaketVeri.Add(islem.birlestir(BitConverter.GetBytes(veri.x), BitConverter.GetBytes(veri.y)));
        }
        public void ekleVec2(params Vector2[] veri)
        {
            for (int i = 0; i < veri.Length; i++)
            {
                if (this.PaketTipi == PaketTipi.duzenli || this.PaketTipi == PaketTipi.sistem)
                    PaketVeri.Add(islem.birlestir(new byte[][] { new byte[] { (byte)102 }, BitConverter.GetBytes(veri[i].x), BitConverter.GetBytes(veri[i].y) }));
                else
                    PaketVeri.Add(islem.birlestir(BitConverter.GetBytes(veri[i].x), BitConverter.GetBytes(veri[i].y)));
            }
        }
        /// <summary>
        /// Tag 103 is followed by x, y and z, 12 bytes after the tag.
        /// </summary>
        public void ekleVec3(Vector3 veri)
        {
            if (this.PaketTipi == PaketTipi.duzenli || this.PaketTipi == PaketTipi.sistem)
                PaketVeri.Add(islem.birlestir(new byte[][] { new byte[] { (byte)103 }, BitConverter.GetBytes(veri.x), BitConverter.GetBytes(veri.y), BitConverter.GetBytes(veri.z) }));
            else
                PaketVeri.Add(islem.birlestir(new byte[][] { BitConverter.GetBytes(veri.x), BitConverter.GetBytes(veri.y), BitConverter.GetBytes(veri.z) }));
        }
        public void ekleVec3(params Vector3[] veri)
        {
            for (int i = 0; i < veri.Length; i++)
            {
                if (this.PaketTipi == PaketTipi.duzenli || this.PaketTipi == PaketTipi.sistem)
                    PaketVeri.Add(islem.birlestir(new byte[][] { new byte[] { (byte)103 }, BitConverter.GetBytes(veri[i].x), BitConverter.GetBytes(veri[i].y), BitConverter.GetBytes(veri[i].z) }));
                else
                    PaketVeri.Add(islem.birlestir(new byte[][] { BitConverter.GetBytes(veri[i].x), BitConverter.GetBytes(veri[i].y), BitConverter.GetBytes(veri[i].z) }));
            }
        }
        /// <summary>
        /// Tag 104 is followed by 16 bytes: x, y, z and w.
        /// </summary>
        public void ekleVec4(Vector4 veri)
        {
            if (this.PaketTipi == PaketTipi.duzenli || this.PaketTipi == PaketTipi.sistem)
                PaketVeri.Add(islem.birlestir(new byte[][] { new byte[] { (byte)104 }, BitConverter.GetBytes(veri.x), BitConverter.GetBytes(veri.y), BitConverter.GetBytes(veri.z), BitConverter.GetBytes(veri.w) }));
            else
                PaketVeri.Add(islem.birlestir(new byte[][] { BitConverter.GetBytes(veri.x), BitConverter.GetBytes(veri.y), BitConverter.GetBytes(veri.z), BitConverter.GetBytes(veri.w) }));
        }
        public void ekleVec4(params Vector4[] veri)
        {
            for (int i = 0; i < veri.Length; i++)
            {
                if (this.PaketTipi == PaketTipi.duzenli || this.PaketTipi == PaketTipi.sistem)
                    PaketVeri.Add(islem.birlestir(new byte[][] { new byte[] { (byte)104 }, BitConverter.GetBytes(veri[i].x), BitConverter.GetBytes(veri[i].y), BitConverter.GetBytes(veri[i].z), BitConverter.GetBytes(veri[i].w) }));
                else
                    PaketVeri.Add(islem.birlestir(new byte[][] { BitConverter.GetBytes(veri[i].x), BitConverter.GetBytes(veri[i].y), BitConverter.GetBytes(veri[i].z), BitConverter.GetBytes(veri[i].w) }));
            }
        }
        /// <summary>
        /// Unlike the other adders, writes tag 100 and a 4-byte length whatever PaketTipi is, with
        /// the bytes from Serilestir.Seri as the body.
        /// </summary>
        public void ekleObject(object veri)
        {
            byte[] byteVeri = Serilestir.Seri(veri);
            PaketVeri.Add(islem.birlestir(new byte[][] { new byte[] { (byte)100 }, BitConverter.GetBytes(byteVeri.Length), byteVeri }));
        }


        /// <summary>
        /// Tagged mode takes the first byte of chunk sira. Untagged mode takes byte sira of the
        /// single payload, so for one-byte values position and byte offset are the same.
        /// </summary>
        public T getEnum<T>(int sira) {
            if (this.PaketTipi == PaketTipi.duzenli || this.PaketTipi == PaketTipi.sistem)
                return (T)Enum.ToObject(typeof(T),PaketVeri[sira][0]);
            else
                return (T)Enum.ToObject(typeof(T), PaketVeri[0][sira]); 
        }
        /// <summary>
        /// Same indexing as getEnum, without the enum conversion.
        /// </summary>
        public byte getByte(int sira) {
            if (this.PaketTipi == PaketTipi.duzenli || this.PaketTipi == PaketTipi.sistem)
                return PaketVeri[sira][0];
            else
                return PaketVeri[0][sira]; }
        /// <summary>
        /// Untagged booleans are one byte each, so sira is also the offset. BitConverter.ToBoolean
        /// gives true for any nonzero byte.
        /// </summary>
        public bool getBool(int sira) {
            if (this.PaketTipi == PaketTipi.duzenli || this.PaketTipi == PaketTipi.sistem)
                return BitConverter.ToBoolean(PaketVeri[sira], 0);
            else
                return BitConverter.ToBoolean(PaketVeri[0], sira); }
        /// <summary>
        /// Untagged mode scales sira by the 2-byte width, so getIn16(3) reads bytes 6 and 7 of the
        /// payload. The offset counts only 2-byte values, so earlier values of another width shift
        /// it.
        /// </summary>
        public Int16 getIn16(int sira) {
            if (this.PaketTipi == PaketTipi.duzenli || this.PaketTipi == PaketTipi.sistem)
                return BitConverter.ToInt16(PaketVeri[sira], 0);
            else
                return BitConverter.ToInt16(PaketVeri[0], 2 * sira); }
        /// <summary>
        /// In untagged mode getInt32(2) reads bytes 8 to 11; in tagged mode it reads the first 4
        /// bytes of chunk 2.
        /// </summary>
        public Int32 getInt32(int sira) {
            if (this.PaketTipi == PaketTipi.duzenli || this.PaketTipi == PaketTipi.sistem)
                return BitConverter.ToInt32(PaketVeri[sira], 0);
            else
                return BitConverter.ToInt32(PaketVeri[0], 4 * sira); }
        public Int64 getInt64(int sira) {
            if (this.PaketTipi == PaketTipi.duzenli || this.PaketTipi == PaketTipi.sistem)
                return BitConverter.ToInt64(PaketVeri[sira], 0);
            else
                return BitConverter.ToInt64(PaketVeri[0], 8 * sira); }
        /// <summary>
        /// Uses the same offsets as getInt32 but reinterprets the bytes as an IEEE single.
        /// </summary>
        public float getFloat(int sira) {
            if (this.PaketTipi == PaketTipi.duzenli || this.PaketTipi == PaketTipi.sistem)
                return BitConverter.ToSingle(PaketVeri[sira], 0);
            else
                return BitConverter.ToSingle(PaketVeri[0], 4 * sira); }
        public double getDouble(int sira) {
            if (this.PaketTipi == PaketTipi.duzenli || this.PaketTipi == PaketTipi.sistem)
                return BitConverter.ToDouble(PaketVeri[sira], 0);
            else
                return BitConverter.ToDouble(PaketVeri[0], 8 * sira); }
        public char getChar(int sira) {
            if (this.PaketTipi == PaketTipi.duzenli || this.PaketTipi == PaketTipi.sistem)
                return BitConverter.ToChar(PaketVeri[sira], 0);
            else
                return BitConverter.ToChar(PaketVeri[0], 2 * sira); }
        /// <summary>
        /// Any exception from cevir.byte_string or from an out-of-range sira becomes an empty
        /// string. Every call in untagged mode also returns one, so an empty result cannot tell a
        /// missing value from an empty one.
        /// </summary>
        public string getString(int sira) {
            try
            {
                if (this.PaketTipi == PaketTipi.duzenli || this.PaketTipi == PaketTipi.sistem)
                    return cevir.byte_string(PaketVeri[sira]);
                else
                    return "";
            }
            catch (Exception)
            {

                return "";
            }
        }
        /// <summary>
        /// FromBinary reads the ticks written by ekleDatetime. Untagged offsets are 8 * sira.
        /// </summary>
        public DateTime getDatetime(int sira) {
            if (this.PaketTipi == PaketTipi.duzenli || this.PaketTipi == PaketTipi.sistem)
                return DateTime.FromBinary(BitConverter.ToInt64(PaketVeri[sira], 0));
            else
                return DateTime.FromBinary(BitConverter.ToInt64(PaketVeri[0], sira * 8)); }
        /// <summary>
        /// A tagged chunk holds x at offset 0 and y at 4. Untagged mode treats the payload as
        /// consecutive float pairs, so getVector2(1) reads offsets 8 and 12.
        /// </summary>
        public Vector2 getVector2(int sira) {
            if (this.PaketTipi == PaketTipi.duzenli || this.PaketTipi == PaketTipi.sistem)
                return new Vector2(BitConverter.ToSingle(PaketVeri[sira], 0), BitConverter.ToSingle(PaketVeri[sira], 4));
            else
            {
                return new Vector2(BitConverter.ToSingle(PaketVeri[0], sira * 2 * (sizeof(float))),BitConverter.ToSingle(PaketVeri[0], (sira*2+1) * (sizeof(float))));
            }
        }
        /// <summary>
        /// Reads three floats, 12 bytes, per vector; getVector3(1) in untagged mode reads offsets
        /// 12, 16 and 20.
        /// </summary>
        public Vector3 getVector3(int sira) {
            if (this.PaketTipi == PaketTipi.duzenli || this.PaketTipi == PaketTipi.sistem)
                return new Vector3(BitConverter.ToSingle(PaketVeri[sira], 0), BitConverter.ToSingle(PaketVeri[sira], 4), BitConverter.ToSingle(PaketVeri[sira], 8));
            else
            {
                return new Vector3(BitConverter.ToSingle(PaketVeri[0], sira * 3 * (sizeof(float))), BitConverter.ToSingle(PaketVeri[0], (sira*3+1) * (sizeof(float))), BitConverter.ToSingle(PaketVeri[0], ( sira * 3 + 2) * (sizeof(float))));
            }
        }
        /// <summary>
        /// Reads four floats, 16 bytes, per vector; getVector4(2) in untagged mode starts at offset
        /// 32.
        /// </summary>
        public Vector4 getVector4(int sira) {
            if (this.PaketTipi == PaketTipi.duzenli || this.PaketTipi == PaketTipi.sistem)
                return new Vector4(BitConverter.ToSingle(PaketVeri[sira], 0), BitConverter.ToSingle(PaketVeri[sira], 4), BitConverter.ToSingle(PaketVeri[sira], 8), BitConverter.ToSingle(PaketVeri[sira], 12));
            else
            {
                return new Vector4(BitConverter.ToSingle(PaketVeri[0], sira * 4 * (sizeof(float))), BitConverter.ToSingle(PaketVeri[0], (sira * 4 + 1) * (sizeof(float))), BitConverter.ToSingle(PaketVeri[0], (sira * 4 + 2) * (sizeof(float))), BitConverter.ToSingle(PaketVeri[0], (sira * 4 + 3) * (sizeof(float))));
            }
        }

        /// <summary>
        /// Passes chunk sira and the given value to Serilestir.DeSeri and casts the result. It
        /// reads PaketVeri[sira] in every packet type.
        /// </summary>
        public T getObject<T>(int sira, T veri) { 
            return (T)Serilestir.DeSeri(PaketVeri[sira],veri);
        }

        public void Gonder()
        {
            PaketGonder();
        }
        /// <summary>
        /// paket_adi must be a boxed int or an enum whose underlying type is int; otherwise the
        /// unboxing cast throws InvalidCastException before anything is sent.
        /// </summary>
        public void Gonder(object paket_adi)
        {
            this.PaketAdi = (int)paket_adi;
            PaketGonder();
        }
        /// <summary>
        /// Replaces the stored socket, so later Gonder calls on this instance that don't pass a
        /// socket also go to this one.
        /// </summary>
        public void Gonder(object paket_adi,Socket SOKET)
        {
            this.SOKET = SOKET;
            this.PaketAdi = (int)paket_adi;
            PaketGonder();
        }
        /// <summary>
        /// The type changes only the byte PaketGonder writes. Chunks already appended keep the
        /// format of the type that was in effect when they were added.
        /// </summary>
        public void Gonder(PaketTipi paket_tipi)
        {
            this.PaketTipi = paket_tipi;
            PaketGonder();
        }
        public void Gonder(object paket_adi, PaketTipi paket_tipi)
        {
            this.PaketAdi = (int)paket_adi;
            this.PaketTipi = paket_tipi;
            PaketGonder();
        }

        //unserilestiriyor
        public void GelenPaket(byte[] veri_byte, PaketTipi paket_tipi, byte paket_adi)
        {
            // Replaces the contents rather than appending: PaketVeri is cleared, and the type and
            // name come from the caller. Any parse exception is caught and logged, and the chunks
            // read before the failure stay in place.
            try
            {
                PaketVeri.Clear();
                this.PaketTipi = paket_tipi;
                this.PaketAdi = paket_adi;
                if (this.PaketTipi == PaketTipi.duzenli || this.PaketTipi == PaketTipi.sistem)
                {
                    // sira is the read cursor into veri_byte. Each pass reads one tag byte and
                    // then the body it announces, and stores the body without its tag.
                    int sira = 0;
                    while (sira < veri_byte.Length)
                    {
                        byte veri_tipi = veri_byte[sira]; sira++;//1byte
                        // A tag below 100 is the body length itself: tag 4 copies the next 4
                        // bytes, and tag 0 yields an empty chunk.
                        if (veri_tipi < 100)
                        {
                            boyKontrol(veri_byte, sira, veri_tipi);
                            PaketVeri.Add(islem.kes(veri_byte, sira, veri_tipi));
                            sira += veri_tipi;
                        }
                        if (veri_tipi == 100)
                        {
                            // Reads the 4-byte length after tag 100, and BitConverter.ToInt32
                            // throws if fewer than 4 bytes remain. boyKontrol then rejects a
                            // negative length or one running past the buffer; a length of 20 with
                            // 10 bytes left throws.
                            int veri_boyu = BitConverter.ToInt32(veri_byte, sira); sira += 4;
                            boyKontrol(veri_byte, sira, veri_boyu);
                            PaketVeri.Add(islem.kes(veri_byte, sira, veri_boyu));
                            sira += veri_boyu;
                        }
                        // Only 102, 103 and 104 consume a body here, 8, 12 or 16 bytes, and these
                        // copies go through islem.kes without boyKontrol. Any other tag above 100
                        // advances past the tag byte alone.
                        if (veri_tipi > 100)
                        {
                            if (veri_tipi == 102)
                            {
                                PaketVeri.Add(islem.kes(veri_byte, sira, 8)); sira += 8;
                            }
                            if (veri_tipi == 103)
                            {
                                PaketVeri.Add(islem.kes(veri_byte, sira, 12)); sira += 12;
                            }
                            if (veri_tipi == 104)
                            {
                                PaketVeri.Add(islem.kes(veri_byte, sira, 16)); sira += 16;
                            }
                        }
                    }
                }
                else
                {
                    // An untagged packet keeps the whole payload as one chunk, which is why the
                    // get methods index PaketVeri[0] by byte offset in that mode.
                    PaketVeri.Add(veri_byte);
                }
            }
            catch (Exception hata)
            {
                Console.WriteLine("Hata : Paket : GelenPaket : " + hata.Message);
            }

        }

        /// <summary>
        /// Throws ArgumentOutOfRangeException unless 0 &lt;= boy &lt;= the bytes remaining after
        /// sira; for a 10-byte buffer with sira 5, a boy of 6 throws and 5 passes. Comparing
        /// against Length - sira rather than sira + boy keeps a large boy from overflowing the sum.
        /// </summary>
        private static void boyKontrol(byte[] veri_byte, int sira, int boy)
        {
            if (boy < 0 || boy > veri_byte.Length - sira)
                throw new ArgumentOutOfRangeException("boy");
        }

        private void PaketGonder()
        {
            //paket adı ve paket tipi ve 2 byte length
            int length = 2;
            // The length counts the type and name bytes (the 2) plus every chunk, but not the
            // 4-byte length field itself. One tagged Int32 gives 2 + 5 = 7, so 4 + 7 = 11 bytes go
            // out.
            for (int sira = 0; sira < PaketVeri.Count; sira++)
            {
                length += PaketVeri[sira].Length;
            }
            //bağlı değilse hata veriyordu bağlı değilse hata vermesin diye
            if (SOKET.Connected == true)
            {
                // The frame is the 4-byte length from BitConverter, the type byte, the name byte,
                // then each chunk in the order it was appended. When SOKET is not connected,
                // nothing is sent and no error is raised.
                byte[] gonderilecen = islem.birlestir(islem.birlestir(BitConverter.GetBytes(length), new byte[] { (byte)this.PaketTipi, (byte)this.PaketAdi }), PaketVeri);
                // BeginSend returns at once, and the socket travels as the state object so that
                // gonderildi can complete the send.
                SOKET.BeginSend(gonderilecen, 0, gonderilecen.Length, SocketFlags.None, gonderildi, SOKET);
            }
        }
        private void gonderildi(IAsyncResult ar)//gönderilince
        {
            // EndSend completes the asynchronous send and rethrows any socket error, which is
            // logged here instead of propagated.
            try { ((Socket)ar.AsyncState).EndSend(ar); }
            catch (Exception hata) { Console.WriteLine("Hata : Paket : gonderildi : " + hata.Message); }
            // Runs in the send callback whether the send completed or failed, so a type set
            // through Gonder(PaketTipi) lasts for one send only. PaketVeri is left as it was.
            this.PaketTipi = PaketTipi.duzenli;
        }
        /// <summary>
        /// Empties the chunk list without touching PaketTipi, PaketAdi or SOKET, so the instance
        /// can be reused for the next message.
        /// </summary>
        public void Temizle() { PaketVeri.Clear(); }

    }
}
