/*
 * Converts a value and everything it reaches into one flat byte buffer, and rebuilds a value from
 * such a buffer. Object_Byte writes and Byte_Object reads, and the two must agree byte for byte,
 * because the stream carries no type tags. The writer appends chunks to a list that Seri joins
 * into one buffer. The reader walks that buffer with a cursor passed by ref through every
 * recursive call, and each branch advances the cursor by exactly what its writing branch produced.
 * Primitives, strings, DateTime, Unity vectors and their arrays have fixed layouts, while other
 * arrays, generic Lists, Dictionaries and plain objects recurse, objects through their public
 * fields. Kopyala chains the two so one object's data is decoded into another instance.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Ixmevia
{
        /// <summary>
        /// Extension methods over object and byte[]. The class has no fields: all working state
        /// lives in the arguments and in the ref cursor of the reader.
        /// </summary>
        public static class Serilestir
        {
                /// <summary>
                /// Sends ob_a through Seri and DeSeri, with ob_b giving both the type to decode as
                /// and the instance to fill. ob_b must be non-null, because DeSeri calls GetType on
                /// it. For class objects, structs reached through fields, generic Lists and
                /// Dictionaries, the reader writes into the passed instance itself: it sets fields,
                /// or clears and refills the collection. The runtime types of ob_a and ob_b must
                /// match, or the reader walks a different layout than was written.
                /// </summary>
                public static void Kopyala(this object ob_a, object ob_b)
                {
                        byte[] ve = Seri(ob_a);
                        ob_b = DeSeri(ve, ob_b);
                }

                /// <summary>
                /// Entry point for writing. Object_Byte appends one chunk per value in write order.
                /// The chunk list is then passed to islem.birlestir, which forms the single buffer
                /// that DeSeri reads from index 0.
                /// </summary>
                public static byte[] Seri(this object veri_obj)
                {
                        List<byte[]> temp = new List<byte[]>();
                        Object_Byte(veri_obj, temp);
                        return islem.birlestir(temp);
                }
                /// <summary>
                /// Entry point for reading. veri_obj must be non-null, because its runtime type
                /// picks the decoding branch. For objects and collections it is also the instance
                /// that gets filled. The cursor starts at 0 and is discarded afterward, so any
                /// bytes after the first complete value are ignored.
                /// </summary>
                public static object DeSeri(this byte[] veri_byte, object veri_obj)
                {
                        int isaret = 0;
                        return Byte_Object(veri_byte, veri_obj, ref isaret, veri_obj.GetType());
                }
                #region Serilestir
                /// <summary>
                /// Recursive writer. Each branch appends the bytes of exactly one value, so the
                /// reader must be asked for the same type at the same position. Value types get no
                /// marker: enums, bool, the numeric types, char, decimal, DateTime and the vectors.
                /// Arrays, strings, lists, dictionaries and other objects begin with a non-zero
                /// marker, and null is a lone 0 byte. Numbers go through BitConverter, so they are
                /// in the platform's native byte order, and the reader must run with the same
                /// order.
                /// </summary>
                private static void Object_Byte(object veri_obj, List<byte[]> veri_byte_list)
                {
                        // This check runs before the type switch because GetType needs an
                        // instance. Every reference-type branch of Byte_Object tests for this
                        // single 0 at its first byte and returns null.
                        if (veri_obj == null)
                        {
                                veri_byte_list.Add(new byte[1] { 0 });
                                return;
                        }
                        Type tip = veri_obj.GetType();
                        #region Enum
                        // Every enum is stored as two bytes, whatever its underlying type.
                        // Convert.ToInt16 throws OverflowException for a value outside
                        // -32768..32767. An enum value of 5 becomes 05 00 on a little-endian
                        // machine, and Byte_Object rebuilds it with Enum.ToObject.
                        if (tip.IsEnum)
                        {
                                veri_byte_list.Add(BitConverter.GetBytes(Convert.ToInt16(veri_obj)));
                                return;
                        }
                        #endregion Enum
                        #region bool
                        else if (tip == typeof(bool))
                        {
                                // BitConverter gives one byte for a bool: 1 for true and 0 for
                                // false.
                                veri_byte_list.Add(BitConverter.GetBytes((bool)veri_obj));
                                return;
                        }
                        #endregion bool
                        #region bool[]
                        else if (tip == typeof(bool[]))
                        {
                                bool[] veri = veri_obj as bool[];
                                // The header built here is read back as a non-zero marker byte
                                // followed by an Int32 element count. Every array, string, List
                                // and Dictionary branch below writes the same five-byte header, so
                                // an empty array still comes back as an empty array, not null.
                                veri_byte_list.Add(islem.birlestir(1, BitConverter.GetBytes(veri.Length)));
                                // Each element takes one whole byte, 1 or 0, in a single chunk;
                                // the values are not packed into bits. For {true, false, true} the
                                // output is the 5-byte header plus 01 00 01.
                                byte[] temp = new byte[veri.Length];
                                for (int i = 0; i < veri.Length; i++)
                                {
                                        temp[i] = Convert.ToByte(veri[i]);
                                }
                                veri_byte_list.Add(temp);
                                return;
                        }
                        #endregion bool[]
                        #region byte
                        else if (tip == typeof(byte))
                        {
                                // A byte is stored as itself, with no header.
                                veri_byte_list.Add(new byte[1] { (byte)veri_obj });
                                return;
                        }
                        #endregion byte
                        #region byte[]
                        else if (tip == typeof(byte[]))
                        {
                                byte[] veri = veri_obj as byte[];
                                veri_byte_list.Add(islem.birlestir(1, BitConverter.GetBytes(veri.Length)));
                                // After the header with the array length, the raw bytes follow
                                // unchanged. The reader later takes exactly that many bytes.
                                veri_byte_list.Add(veri);
                                return;
                        }
                        #endregion byte[]
                        #region short
                        else if (tip == typeof(short))
                        {
                                // Two bytes.
                                veri_byte_list.Add(BitConverter.GetBytes((short)veri_obj));
                                return;
                        }
                        #endregion short
                        #region short[]
                        else if (tip == typeof(short[]))
                        {
                                // Each element becomes its own 2-byte chunk. For {1, 2} the output
                                // is the 5-byte header plus 4 bytes, 9 bytes in total.
                                short[] veri = veri_obj as short[];
                                veri_byte_list.Add(islem.birlestir(1, BitConverter.GetBytes(veri.Length)));
                                for (int i = 0; i < veri.Length; i++)
                                {
                                        veri_byte_list.Add(BitConverter.GetBytes(veri[i]));

                                }
                                return;
                        }
                        #endregion short[]
                        #region int
                        else if (tip == typeof(int))
                        {
                                // Four bytes.
                                veri_byte_list.Add(BitConverter.GetBytes((int)veri_obj));
                                return;
                        }
                        #endregion int
                        #region int[]
                        else if (tip == typeof(int[]))
                        {
                                // For {7, 9} the stream is the marker, a count of 2, then 4 bytes
                                // per element: 1 + 4 + 8 = 13 bytes. The reader's cursor moves by
                                // the same 13.
                                int[] veri = veri_obj as int[];
                                veri_byte_list.Add(islem.birlestir(1, BitConverter.GetBytes(veri.Length)));
                                for (int i = 0; i < veri.Length; i++)
                                {
                                        veri_byte_list.Add(BitConverter.GetBytes(veri[i]));

                                }
                                return;
                        }
                        #endregion int[]
                        #region long
                        else if (tip == typeof(long))
                        {
                                // Eight bytes.
                                veri_byte_list.Add(BitConverter.GetBytes((long)veri_obj));
                                return;
                        }
                        #endregion long
                        #region long[]
                        else if (tip == typeof(long[]))
                        {
                                // Same layout as int[], with 8 bytes per element after the header.
                                long[] veri = veri_obj as long[];
                                veri_byte_list.Add(islem.birlestir(1, BitConverter.GetBytes(veri.Length)));
                                for (int i = 0; i < veri.Length; i++)
                                {
                                        veri_byte_list.Add(BitConverter.GetBytes(veri[i]));

                                }
                                return;
                        }
                        #endregion long[]
                        #region float
                        else if (tip == typeof(float))
                        {
                                // Four bytes in IEEE single-precision form.
                                veri_byte_list.Add(BitConverter.GetBytes((float)veri_obj));
                                return;
                        }
                        #endregion float
                        #region float[]
                        else if (tip == typeof(float[]))
                        {
                                // After the header, each element takes 4 bytes, so a float[] of
                                // length n takes 5 + 4n bytes.
                                float[] veri = veri_obj as float[];
                                veri_byte_list.Add(islem.birlestir(1, BitConverter.GetBytes(veri.Length)));
                                for (int i = 0; i < veri.Length; i++)
                                {
                                        veri_byte_list.Add(BitConverter.GetBytes(veri[i]));

                                }
                                return;
                        }
                        #endregion float[]
                        #region double
                        else if (tip == typeof(double))
                        {
                                // Eight bytes in IEEE double-precision form.
                                veri_byte_list.Add(BitConverter.GetBytes((double)veri_obj));
                                return;
                        }
                        #endregion double
                        #region double[]
                        else if (tip == typeof(double[]))
                        {
                                double[] veri = veri_obj as double[];
                                veri_byte_list.Add(islem.birlestir(1, BitConverter.GetBytes(veri.Length)));
                                for (int i = 0; i < veri.Length; i++)
                                {
                                        veri_byte_list.Add(BitConverter.GetBytes(veri[i]));

                                }
                                return;
                        }
                        #endregion double[]
                        #region decimal
                        else if (tip == typeof(decimal))
                        {
                                // decimal has no BitConverter overload, so it travels as text.
                                // ToString formats with the current culture, and Byte_Object
                                // parses with Convert.ToDecimal under the current culture as well,
                                // so writer and reader need the same number format. The length of
                                // the encoded text goes in a single byte, and there is no null
                                // marker because decimal is a value type.
                                decimal veri = (decimal)veri_obj;
                                byte[] veri_temp = cevir.string_byte(veri.ToString());
                                veri_byte_list.Add(new byte[1] { (byte)veri_temp.Length });
                                veri_byte_list.Add(veri_temp);
                                return;
                        }
                        #endregion decimal
                        #region decimal[]
                        else if (tip == typeof(decimal[]))
                        {
                                // After the usual count header, each element is a one-byte text
                                // length followed by its text, so elements can differ in size. The
                                // reader therefore has to step through them one at a time.
                                decimal[] veri = veri_obj as decimal[];
                                veri_byte_list.Add(islem.birlestir(1, BitConverter.GetBytes(veri.Length)));
                                for (int i = 0; i < veri.Length; i++)
                                {
                                        byte[] veri_temp = cevir.string_byte(veri[i].ToString());
                                        veri_byte_list.Add(new byte[1] { (byte)veri_temp.Length });
                                        veri_byte_list.Add(veri_temp);
                                }
                                return;
                        }
                        #endregion decimal[]
                        #region char
                        else if (tip == typeof(char))
                        {
                                // A char is stored as its 2-byte UTF-16 code unit, so any single
                                // char, even a lone surrogate, comes back unchanged.
                                veri_byte_list.Add(BitConverter.GetBytes((char)veri_obj));
                                return;
                        }
                        #endregion char
                        #region char[]
                        else if (tip == typeof(char[]))
                        {
                                char[] veri = veri_obj as char[];
                                // After the header, each char takes 2 bytes, so the count here is
                                // the number of chars, not a byte count.
                                veri_byte_list.Add(islem.birlestir(1, BitConverter.GetBytes(veri.Length)));
                                for (int i = 0; i < veri.Length; i++)
                                {
                                        veri_byte_list.Add(BitConverter.GetBytes(veri[i]));
                                }
                                return;
                        }
                        #endregion char[]
                        else if (tip == typeof(string))
                        {
                                // The header count is the length of the bytes from
                                // cevir.string_byte, not the number of characters, because the
                                // reader slices that many bytes before decoding. A null string
                                // never reaches this branch, since it was written as the lone 0
                                // above. An empty string gets a header with count 0.
                                byte[] temp_byte = cevir.string_byte((string)veri_obj);
                                veri_byte_list.Add(islem.birlestir(1, BitConverter.GetBytes(temp_byte.Length)));
                                veri_byte_list.Add(temp_byte);
                                return;
                        }
                        else if (tip == typeof(string[]))
                        {
                                // The elements are written inline rather than through Object_Byte,
                                // but with the same layout. A null element is a single 0 byte. Any
                                // other element gets its own marker, byte length and bytes. The
                                // reader leaves a slot null when it finds that 0.
                                string[] veri = veri_obj as string[];
                                veri_byte_list.Add(islem.birlestir(1, BitConverter.GetBytes(veri.Length)));
                                for (int i = 0; i < veri.Length; i++)
                                {
                                        if (veri[i] == null) { veri_byte_list.Add(new byte[1] { 0 }); continue; }
                                        byte[] veri_temp = cevir.string_byte(veri[i]);
                                        veri_byte_list.Add(islem.birlestir(1, BitConverter.GetBytes(veri_temp.Length)));
                                        veri_byte_list.Add(veri_temp);
                                }
                                return;
                        }
                        #region DateTime
                        else if (tip == typeof(DateTime))
                        {
                                // A DateTime is written by Datetime_Byte as 8 bytes of ticks, with
                                // no marker.
                                veri_byte_list.Add(Datetime_Byte((DateTime)veri_obj));
                                return;
                        }
                        #endregion DateTime
                        #region DateTime[]
                        else if (tip == typeof(DateTime[]))
                        {
                                DateTime[] veri = veri_obj as DateTime[];
                                // After the header, each element takes a fixed 8 bytes, so an
                                // array of n dates takes 5 + 8n bytes.
                                veri_byte_list.Add(islem.birlestir(1, BitConverter.GetBytes(veri.Length)));
                                for (int i = 0; i < veri.Length; i++)
                                {
                                        veri_byte_list.Add(Datetime_Byte(veri[i]));
                                }
                                return;
                        }
                        #endregion DateTime[]
                        #region Vector2
                        else if (tip == typeof(Vector2))
                        {
                                // Vectors have no header. x and y are written as two 4-byte floats
                                // in one 8-byte chunk, in the order Byte_Object reads them back.
                                Vector2 veri = (Vector2)veri_obj;
                                veri_byte_list.Add(islem.birlestir(BitConverter.GetBytes(veri.x), BitConverter.GetBytes(veri.y)));
                                return;
                        }
                        #endregion Vector2
                        #region Vector2[]
                        else if (tip == typeof(Vector2[]))
                        {
                                Vector2[] veri = veri_obj as Vector2[];
                                veri_byte_list.Add(islem.birlestir(1, BitConverter.GetBytes(veri.Length)));
                                for (int i = 0; i < veri.Length; i++)
                                {
                                        veri_byte_list.Add(islem.birlestir(BitConverter.GetBytes(veri[i].x), BitConverter.GetBytes(veri[i].y)));
                                }
                                return;
                        }
                        #endregion Vector2[]
                        #region Vector3
                        else if (tip == typeof(Vector3))
                        {
                                Vector3 veri = (Vector3)veri_obj;
                                // x, y and z as three floats, 12 bytes in all.
                                veri_byte_list.Add(islem.birlestir(BitConverter.GetBytes(veri.x), BitConverter.GetBytes(veri.y), BitConverter.GetBytes(veri.z)));
                                return;
                        }
                        #endregion Vector3
                        #region Vector3[]
                        else if (tip == typeof(Vector3[]))
                        {
                                Vector3[] veri = veri_obj as Vector3[];
                                // The header is followed by 12 bytes per Vector3, with no marker
                                // on each element.
                                veri_byte_list.Add(islem.birlestir(1, BitConverter.GetBytes(veri.Length)));
                                for (int i = 0; i < veri.Length; i++)
                                {
                                        veri_byte_list.Add(islem.birlestir(BitConverter.GetBytes(veri[i].x), BitConverter.GetBytes(veri[i].y), BitConverter.GetBytes(veri[i].z)));
                                }
                                return;
                        }
                        #endregion Vector3[]
                        #region Vector4
                        else if (tip == typeof(Vector4))
                        {
                                Vector4 veri = (Vector4)veri_obj;
                                // x, y, z and w as four floats, 16 bytes in all.
                                veri_byte_list.Add(islem.birlestir(BitConverter.GetBytes(veri.x), BitConverter.GetBytes(veri.y), BitConverter.GetBytes(veri.z), BitConverter.GetBytes(veri.w)));
                                return;
                        }
                        #endregion Vector4
                        #region Vector4[]
                        else if (tip == typeof(Vector4[]))
                        {
                                Vector4[] veri = veri_obj as Vector4[];
                                // The header is followed by 16 bytes per Vector4 element.
                                veri_byte_list.Add(islem.birlestir(1, BitConverter.GetBytes(veri.Length)));
                                for (int i = 0; i < veri.Length; i++)
                                {
                                        veri_byte_list.Add(islem.birlestir(BitConverter.GetBytes(veri[i].x), BitConverter.GetBytes(veri[i].y), BitConverter.GetBytes(veri[i].z), BitConverter.GetBytes(veri[i].w)));
                                }
                                return;
                        }
                        #endregion Vector4[]
                        #region Objectler
                        else
                        {
                                #region Array
                                // This branch takes arrays of any element type not listed above,
                                // such as arrays of classes, of structs or of arrays. After the
                                // header it recurses per element, so each element carries its own
                                // layout and a null element is a single 0 byte.
                                if (tip.IsArray)
                                {
                                        Array dizi = (Array)veri_obj;
                                        veri_byte_list.Add(islem.birlestir(1, BitConverter.GetBytes(dizi.Length)));
                                        foreach (var item in dizi)
                                        {
                                                Object_Byte(item, veri_byte_list);
                                        }
                                        return;
                                }
                                #endregion Array
                                // Only generic types whose full name starts with
                                // System.Collections.Generic.List or
                                // System.Collections.Generic.Dictionary are written as
                                // collections. Every other generic type falls through to the field
                                // walk below.
                                if (tip.IsGenericType == true)
                                {
                                        #region List
                                        if (tip.ToString().StartsWith("System.Collections.Generic.List"))
                                        {
                                                IEnumerable ie = (IEnumerable)veri_obj;
                                                // Count is read through reflection because T is not
                                                // known here. The reader adds exactly this many
                                                // items, so Count must equal the number of items
                                                // foreach yields.
                                                int cout = (int)(ie.GetType().GetProperty("Count").GetValue(veri_obj, null));
                                                veri_byte_list.Add(islem.birlestir(1, BitConverter.GetBytes(cout)));
                                                foreach (var item in ie)
                                                {
                                                        Object_Byte(item, veri_byte_list);
                                                }
                                                return;
                                        }
                                        #endregion List
                                        #region Dictionary
                                        else if (tip.ToString().StartsWith("System.Collections.Generic.Dictionary"))
                                        {
                                                // Enumerating a Dictionary through the non-generic
                                                // IDictionary yields DictionaryEntry values, whose
                                                // Key and Value properties are read here through
                                                // reflection. Each pair is written key first and
                                                // then value, the order in which the reader decodes
                                                // them.
                                                IDictionary ie = (IDictionary)veri_obj;
                                                int cout = (int)(ie.GetType().GetProperty("Count").GetValue(veri_obj, null));
                                                veri_byte_list.Add(islem.birlestir(1, BitConverter.GetBytes(cout)));
                                                foreach (var item in ie)
                                                {

                                                        Type type_t = item.GetType();
                                                        Object_Byte(type_t.GetProperty("Key").GetValue(item, null), veri_byte_list);
                                                        Object_Byte(type_t.GetProperty("Value").GetValue(item, null), veri_byte_list);
                                                }
                                                return;
                                        }
                                        #endregion Dictionary
                                }
                                // Plain objects and structs are written as marker 1 followed by
                                // every public field that GetFields() returns, static ones
                                // included. Each field is written by the runtime type of its
                                // value. Properties and non-public fields are not stored. The
                                // object graph must be free of cycles, as nothing records which
                                // objects have already been visited.
                                veri_byte_list.Add(new byte[1] { 1 });
                                // The reader walks GetFields() on the target in the same sequence,
                                // so both sides must see the same field list in the same order.
                                // The reader decodes each field by its declared type. So each
                                // field must hold a value of exactly that type, not a subclass or
                                // a boxed value in an object field, for the layouts to line up.
                                FieldInfo[] tum_degerler = veri_obj.GetType().GetFields();
                                for (int i = 0; i < tum_degerler.Length; i++)
                                {
                                        Object_Byte(tum_degerler[i].GetValue(veri_obj), veri_byte_list);
                                }
                        }
                        #endregion Objectler
                }
                #endregion Serilestir
                #region Deserilestir
                /// <summary>
                /// Recursive reader that mirrors Object_Byte branch for branch. tip, not the bytes,
                /// decides the layout. isaret is the shared cursor: each branch reads at it and
                /// advances it past what it used, so the caller continues at the next value.
                /// veri_obj is only a seed: the List, Dictionary and field-walk branches fill it in
                /// place when it is non-null, and the other branches ignore it. Reading past the
                /// end of veri_byte throws from BitConverter or from the array indexer.
                /// </summary>
                private static object Byte_Object(byte[] veri_byte, object veri_obj, ref int isaret, Type tip)
                {
                        #region Enum
                        if (tip.IsEnum)
                        {
                                // Two bytes are converted back through Enum.ToObject, which maps
                                // any short onto the enum type even when no named member has that
                                // value.
                                object veri_temp_ob = Enum.ToObject(tip, BitConverter.ToInt16(veri_byte, isaret));
                                isaret += 2;
                                return veri_temp_ob;
                        }
                        #endregion Enum
                        #region bool
                        else if (tip == typeof(bool))
                        {
                                // Any non-zero byte decodes as true.
                                bool veri_temp = BitConverter.ToBoolean(new byte[1] { veri_byte[isaret] }, 0);
                                isaret += 1;
                                return veri_temp;
                        }
                        #endregion bool
                        #region bool[]
                        else if (tip == typeof(bool[]))
                        {
                                // A 0 here is the lone byte written for a null array, and
                                // consuming it keeps the cursor aligned for the caller. Otherwise
                                // the marker is skipped and the Int32 count is read. The other
                                // reference-type branches below follow the same pattern.
                                if (veri_byte[isaret] == 0) { isaret += 1; return null; }
                                isaret += 1;
                                int lengt = BitConverter.ToInt32(veri_byte, isaret);
                                isaret += 4;
                                // The count from the stream sizes the allocation directly. A
                                // negative count makes the array creation throw OverflowException.
                                bool[] veri_temp = new bool[lengt];
                                for (int i = 0; i < lengt; i++)
                                {
                                        veri_temp[i] = BitConverter.ToBoolean(new byte[1] { veri_byte[isaret] }, 0);
                                        isaret += 1;
                                }
                                return veri_temp;
                        }
                        #endregion bool[]
                        #region byte
                        else if (tip == typeof(byte))
                        {
                                byte veri_temp = veri_byte[isaret];
                                isaret += 1;
                                return veri_temp;
                        }
                        #endregion byte
                        #region byte[]
                        else if (tip == typeof(byte[]))
                        {
                                // The stream holds the marker, a count, then the raw bytes.
                                // islem.kes receives the start position and the count, and the
                                // cursor then moves past exactly those bytes.
                                if (veri_byte[isaret] == 0) { isaret += 1; return null; }
                                isaret += 1;
                                byte[] temp = new byte[0];
                                int lengt = BitConverter.ToInt32(veri_byte, isaret);
                                isaret += 4;
                                temp = islem.kes(veri_byte, isaret, lengt);
                                isaret += lengt;
                                return temp;
                        }
                        #endregion byte[]
                        #region short
                        else if (tip == typeof(short))
                        {
                                // For the fixed-size scalars the cursor moves by the type's width:
                                // 2 for short and char, 4 for int and float, 8 for long, double
                                // and DateTime.
                                short veri_temp = BitConverter.ToInt16(veri_byte, isaret);
                                isaret += 2;
                                return veri_temp;
                        }
                        #endregion short
                        #region short[]
                        else if (tip == typeof(short[]))
                        {
                                if (veri_byte[isaret] == 0) { isaret += 1; return null; }
                                isaret += 1;
                                int lengt = BitConverter.ToInt32(veri_byte, isaret);
                                isaret += 4;
                                // Each element advances the cursor by 2, so after a short[] of
                                // length n the cursor has moved by 5 + 2n.
                                short[] veri_temp = new short[lengt];
                                for (int i = 0; i < lengt; i++)
                                {
                                        veri_temp[i] = BitConverter.ToInt16(veri_byte, isaret);
                                        isaret += 2;
                                }
                                return veri_temp;
                        }
                        #endregion short[]
                        #region int
                        else if (tip == typeof(int))
                        {
                                int veri_temp = BitConverter.ToInt32(veri_byte, isaret);
                                isaret += 4;
                                return veri_temp;
                        }
                        #endregion int
                        #region int[]
                        else if (tip == typeof(int[]))
                        {
                                if (veri_byte[isaret] == 0) { isaret += 1; return null; }
                                isaret += 1;
                                int lengt = BitConverter.ToInt32(veri_byte, isaret);
                                isaret += 4;
                                int[] veri_temp = new int[lengt];
                                for (int i = 0; i < lengt; i++)
                                {
                                        veri_temp[i] = BitConverter.ToInt32(veri_byte, isaret);
                                        isaret += 4;
                                }
                                return veri_temp;
                        }
                        #endregion int[]
                        #region long
                        else if (tip == typeof(long))
                        {
                                long veri_temp = BitConverter.ToInt64(veri_byte, isaret);
                                isaret += 8;
                                return veri_temp;
                        }
                        #endregion long
                        #region long[]
                        else if (tip == typeof(long[]))
                        {
                                if (veri_byte[isaret] == 0) { isaret += 1; return null; }
                                isaret += 1;
                                int lengt = BitConverter.ToInt32(veri_byte, isaret);
                                isaret += 4;
                                // Each element advances the cursor by 8, so after a long[] of
                                // length n the cursor has moved by 5 + 8n.
                                long[] veri_temp = new long[lengt];
                                for (int i = 0; i < lengt; i++)
                                {
                                        veri_temp[i] = BitConverter.ToInt64(veri_byte, isaret);
                                        isaret += 8;
                                }
                                return veri_temp;
                        }
                        #endregion long[]
                        #region float
                        else if (tip == typeof(float))
                        {
                                float veri_temp = BitConverter.ToSingle(veri_byte, isaret);
                                isaret += 4;
                                return veri_temp;
                        }
                        #endregion float
                        #region float[]
                        else if (tip == typeof(float[]))
                        {
                                if (veri_byte[isaret] == 0) { isaret += 1; return null; }
                                isaret += 1;
                                int lengt = BitConverter.ToInt32(veri_byte, isaret);
                                isaret += 4;
                                float[] veri_temp = new float[lengt];
                                for (int i = 0; i < lengt; i++)
                                {
                                        veri_temp[i] = BitConverter.ToSingle(veri_byte, isaret);
                                        isaret += 4;
                                }
                                return veri_temp;
                        }
                        #endregion float[]
                        #region double
                        else if (tip == typeof(double))
                        {
                                double veri_temp = BitConverter.ToDouble(veri_byte, isaret);
                                isaret += 8;
                                return veri_temp;
                        }
                        #endregion double
                        #region double[]
                        else if (tip == typeof(double[]))
                        {
                                if (veri_byte[isaret] == 0) { isaret += 1; return null; }
                                isaret += 1;
                                int lengt = BitConverter.ToInt32(veri_byte, isaret);
                                isaret += 4;
                                double[] veri_temp = new double[lengt];
                                for (int i = 0; i < lengt; i++)
                                {
                                        veri_temp[i] = BitConverter.ToDouble(veri_byte, isaret);
                                        isaret += 8;
                                }
                                return veri_temp;
                        }
                        #endregion double[]
                        #region decimal
                        else if (tip == typeof(decimal))
                        {
                                // A one-byte length is followed by that many bytes of text, which
                                // are decoded by cevir.byte_string and then parsed.
                                // Convert.ToDecimal throws FormatException if the text does not
                                // parse under the current culture.
                                byte lengt = veri_byte[isaret];
                                isaret += 1;
                                decimal veri_temp = Convert.ToDecimal(cevir.byte_string(veri_byte, isaret, lengt));
                                isaret += lengt;
                                return veri_temp;
                        }
                        #endregion decimal
                        #region decimal[]
                        else if (tip == typeof(decimal[]))
                        {
                                if (veri_byte[isaret] == 0) { isaret += 1; return null; }
                                isaret += 1;
                                // The count says how many elements follow. Each element then reads
                                // its own one-byte length, so the cursor advance varies from
                                // element to element.
                                int count = BitConverter.ToInt32(veri_byte, isaret);
                                isaret += 4;
                                decimal[] veri_temp = new decimal[count];
                                for (int i = 0; i < count; i++)
                                {
                                        byte lengt = veri_byte[isaret];
                                        isaret += 1;
                                        veri_temp[i] = Convert.ToDecimal(cevir.byte_string(veri_byte, isaret, lengt));
                                        isaret += lengt;
                                }
                                return veri_temp;
                        }
                        #endregion decimal[]
                        #region char
                        else if (tip == typeof(char))
                        {
                                // Two bytes, read back as one UTF-16 code unit.
                                char veri_temp = BitConverter.ToChar(veri_byte, isaret);
                                isaret += 2;
                                return veri_temp;
                        }
                        #endregion char
                        #region char[]
                        else if (tip == typeof(char[]))
                        {
                                if (veri_byte[isaret] == 0) { isaret += 1; return null; }
                                isaret += 1;
                                int lengt = BitConverter.ToInt32(veri_byte, isaret);
                                isaret += 4;
                                char[] veri_temp = new char[lengt];
                                for (int i = 0; i < lengt; i++)
                                {
                                        veri_temp[i] = BitConverter.ToChar(veri_byte, isaret);
                                        isaret += 2;
                                }
                                return veri_temp;
                        }
                        #endregion char[]
                        #region string
                        else if (tip == typeof(string))
                        {
                                // The length is a byte count, so cevir.byte_string decodes exactly
                                // the span the writer filled. The cursor then moves past that
                                // span, however many characters it held.
                                if (veri_byte[isaret] == 0) { isaret += 1; return null; }
                                isaret += 1;
                                int lengt = BitConverter.ToInt32(veri_byte,isaret);
                                isaret += 4;

                                string veri_temp = cevir.byte_string(veri_byte, isaret, lengt);
                                isaret += lengt;
                                return veri_temp;
                        }
                        #endregion string
                        #region string[]
                        else if (tip == typeof(string[]))
                        {
                                if (veri_byte[isaret] == 0) { isaret += 1; return null; }
                                isaret += 1;
                                int lengt = BitConverter.ToInt32(veri_byte, isaret);
                                isaret += 4;
                                // The new string array starts with every slot null. So when an
                                // element's marker is 0, continue only skips that byte and the
                                // slot stays null.
                                string[] veri_temp = new string[lengt];
                                for (int i = 0; i < lengt; i++)
                                {
                                        if (veri_byte[isaret] == 0) { isaret += 1; continue; }
                                        isaret += 1;
                                        int lengt_child = BitConverter.ToInt32(veri_byte, isaret);
                                        isaret += 4;
                                        veri_temp[i] = cevir.byte_string(veri_byte, isaret, lengt_child);
                                        isaret += lengt_child;
                                }
                                return veri_temp;
                        }
                        #endregion string[]
                        #region Vector2
                        else if (tip == typeof(Vector2))
                        {
                                // The local struct is filled field by field, x then y, matching
                                // the order the writer used.
                                Vector2 veri_temp;
                                //bu değişkenin değerini ayıkla
                                veri_temp.x = BitConverter.ToSingle(veri_byte, isaret);
                                isaret += 4;
                                veri_temp.y = BitConverter.ToSingle(veri_byte, isaret);
                                isaret += 4;
                                return veri_temp;
                        }
                        #endregion Vector2
                        #region Vector2[]
                        else if (tip == typeof(Vector2[]))
                        {
                                if (veri_byte[isaret] == 0) { isaret += 1; return null; }
                                isaret += 1;
                                int lengt = BitConverter.ToInt32(veri_byte, isaret);
                                isaret += 4;
                                Vector2[] veri_temp = new Vector2[lengt];
                                for (int i = 0; i < lengt; i++)
                                {
                                        // Assigning veri_temp[i].x writes straight into the array,
                                        // because an element of an array of structs is a variable,
                                        // not a copy.
                                        veri_temp[i].x = BitConverter.ToSingle(veri_byte, isaret);
                                        isaret += 4;
                                        veri_temp[i].y = BitConverter.ToSingle(veri_byte, isaret);
                                        isaret += 4;
                                }
                                return veri_temp;
                        }
                        #endregion Vector2[]
                        #region Vector3
                        else if (tip == typeof(Vector3))
                        {
                                // x, y and z are read in writing order, and the cursor moves by 12
                                // in all.
                                Vector3 veri_temp;
                                //bu değişkenin değerini ayıkla

                                veri_temp.x = BitConverter.ToSingle(veri_byte, isaret);
                                isaret += 4;
                                veri_temp.y = BitConverter.ToSingle(veri_byte, isaret);
                                isaret += 4;
                                veri_temp.z = BitConverter.ToSingle(veri_byte, isaret);
                                isaret += 4;
                                return veri_temp;
                        }
                        #endregion Vector3
                        #region Vector3[]
                        else if (tip == typeof(Vector3[]))
                        {
                                if (veri_byte[isaret] == 0) { isaret += 1; return null; }
                                isaret += 1;
                                int lengt = BitConverter.ToInt32(veri_byte, isaret);
                                isaret += 4;
                                Vector3[] veri_temp = new Vector3[lengt];
                                for (int i = 0; i < lengt; i++)
                                {
                                        veri_temp[i].x = BitConverter.ToSingle(veri_byte, isaret);
                                        isaret += 4;
                                        veri_temp[i].y = BitConverter.ToSingle(veri_byte, isaret);
                                        isaret += 4;
                                        veri_temp[i].z = BitConverter.ToSingle(veri_byte, isaret);
                                        isaret += 4;
                                }
                                return veri_temp;
                        }
                        #endregion Vector3[]
                        #region Vector4
                        else if (tip == typeof(Vector4))
                        {
                                // x, y, z and w are read in writing order, and the cursor moves by
                                // 16 in all.
                                Vector4 veri_temp;
                                //bu değişkenin değerini ayıkla
                                veri_temp.x = BitConverter.ToSingle(veri_byte, isaret);
                                isaret += 4;
                                veri_temp.y = BitConverter.ToSingle(veri_byte, isaret);
                                isaret += 4;
                                veri_temp.z = BitConverter.ToSingle(veri_byte, isaret);
                                isaret += 4;
                                veri_temp.w = BitConverter.ToSingle(veri_byte, isaret);
                                isaret += 4;
                                return veri_temp;
                        }
                        #endregion Vector4
                        #region Vector4[]
                        else if (tip == typeof(Vector4[]))
                        {
                                if (veri_byte[isaret] == 0) { isaret += 1; return null; }
                                isaret += 1;
                                int lengt = BitConverter.ToInt32(veri_byte, isaret);
                                isaret += 4;
                                Vector4[] veri_temp = new Vector4[lengt];
                                for (int i = 0; i < lengt; i++)
                                {
                                        veri_temp[i].x = BitConverter.ToSingle(veri_byte, isaret);
                                        isaret += 4;
                                        veri_temp[i].y = BitConverter.ToSingle(veri_byte, isaret);
                                        isaret += 4;
                                        veri_temp[i].z = BitConverter.ToSingle(veri_byte, isaret);
                                        isaret += 4;
                                        veri_temp[i].w = BitConverter.ToSingle(veri_byte, isaret);
                                        isaret += 4;
                                }
                                return veri_temp;
                        }
                        #endregion Vector4[]
                        #region DateTime
                        else if (tip == typeof(DateTime))
                        {
                                // The stored ticks go through FromBinary, which takes its kind
                                // from the top two bits of the value. Ticks never set those bits,
                                // so the result has the same ticks and DateTimeKind.Unspecified,
                                // whatever kind was written.
                                DateTime veri_temp;
                                //bu değişkenin değerini ayıkla
                                veri_temp = DateTime.FromBinary(BitConverter.ToInt64(veri_byte, isaret));
                                isaret += 8;
                                return veri_temp;
                        }
                        #endregion DateTime
                        #region DateTime[]
                        else if (tip == typeof(DateTime[]))
                        {
                                if (veri_byte[isaret] == 0) { isaret += 1; return null; }
                                isaret += 1;
                                int lengt = BitConverter.ToInt32(veri_byte, isaret);
                                isaret += 4;
                                // Each element is 8 bytes of ticks and is decoded like a single
                                // DateTime, so it also comes back with an Unspecified kind.
                                DateTime[] veri_temp = new DateTime[lengt];
                                for (int i = 0; i < lengt; i++)
                                {
                                        veri_temp[i] = DateTime.FromBinary(BitConverter.ToInt64(veri_byte, isaret));
                                        isaret += 8;
                                }
                                return veri_temp;
                        }
                        #endregion DateTime[]
                        #region object
                        else
                        {
                                #region object_list
                                // Every type not matched above ends up here. Lists and
                                // Dictionaries are tried first, then arrays, then the public-field
                                // walk. The writer tests arrays first, but the order cannot change
                                // the result, because an array type is never a generic type.
                                if (tip.IsGenericType == true)
                                {
                                        #region List
                                        if (tip.ToString().StartsWith("System.Collections.Generic.List"))
                                        {
                                                if (veri_byte[isaret] == 0) { isaret += 1; return null; }
                                                isaret += 1;
                                                int count = BitConverter.ToInt32(veri_byte, isaret);
                                                isaret += 4;

                                                // A null seed, for example a field that held null,
                                                // gets a new list from Olustur. Otherwise the list
                                                // passed in is reused.
                                                if (veri_obj == null) veri_obj = Olustur(tip);

                                                IList dizi = (IList)veri_obj;
                                                // The list is cleared so that a reused list ends up
                                                // holding only the decoded items, not its old
                                                // contents followed by them.
                                                dizi.Clear();
                                                // The element type comes from the Item indexer of
                                                // the runtime list type, because the non-generic
                                                // IList does not expose T.
                                                Type item_type_list = dizi.GetType().GetProperty("Item").PropertyType;

                                                for (int i = 0; i < count; i++)
                                                {
                                                        // Each item is decoded from a fresh seed made by
                                                        // Olustur. So the element type must be constructible
                                                        // there even when the stored item was null.
                                                        dizi.Add(Byte_Object(veri_byte, Olustur(item_type_list), ref isaret, item_type_list));
                                                }
                                                return dizi;
                                        }
                                        #endregion
                                        #region Dictionary
                                        if (tip.ToString().StartsWith("System.Collections.Generic.Dictionary"))
                                        {
                                                if (veri_byte[isaret] == 0) { isaret += 1; return null; }
                                                isaret += 1;
                                                int count = BitConverter.ToInt32(veri_byte, isaret);
                                                isaret += 4;

                                                // A null seed gets a new dictionary. An existing one
                                                // is only cleared, so it keeps its own comparer for
                                                // the keys added next.
                                                if (veri_obj == null) veri_obj = Olustur(tip);

                                                IDictionary ie = (IDictionary)veri_obj;
                                                ie.Clear();

                                                // The generic arguments of the runtime type give the
                                                // key type at index 0 and the value type at index 1.
                                                Type[] tipsi = veri_obj.GetType().GetGenericArguments();

                                                for (int i = 0; i < count; i++)
                                                {
                                                        // The arguments are evaluated left to right, so the
                                                        // key is decoded before the value, matching the
                                                        // order they were written. IDictionary.Add throws
                                                        // ArgumentException if a key is already present.
                                                        ie.Add(
                                                                Byte_Object(veri_byte, Olustur(tipsi[0]), ref isaret, tipsi[0]),
                                                                Byte_Object(veri_byte, Olustur(tipsi[1]), ref isaret, tipsi[1])
                                                                );
                                                }
                                                return ie;
                                        }
                                        #endregion Dictionary
                                }
                                #endregion object_list
                                #region Array
                                if (tip.IsArray)
                                {
                                        // Arrays are always created fresh with the decoded count,
                                        // so any seed passed in is not used here.
                                        if (veri_byte[isaret] == 0) { isaret += 1; return null; }
                                        isaret += 1;
                                        int count = BitConverter.ToInt32(veri_byte, isaret);
                                        isaret += 4;
                                        // Each element is decoded by the declared element type of
                                        // the array. So the values written must have had exactly
                                        // that type for the layouts to match.
                                        Type item_type_dizi = tip.GetElementType();
                                        Array dizi = Array.CreateInstance(item_type_dizi, count);
                                        for (int i = 0; i < count; i++)
                                        {
                                                dizi.SetValue(Byte_Object(veri_byte, Olustur(item_type_dizi), ref isaret, item_type_dizi), i);
                                        }
                                        return dizi;
                                }
                                #endregion Array
                                #region other
                                // Plain objects and structs arrive here. The marker is checked
                                // first, and if there is no seed, Olustur creates one. A struct
                                // arrives boxed, so FieldInfo.SetValue changes that box, and the
                                // box is what gets returned.
                                if (veri_byte[isaret] == 0) { isaret += 1; return null; }
                                isaret += 1;
                                if (veri_obj == null) veri_obj = Olustur(tip);

                                FieldInfo[] tum_degerler = veri_obj.GetType().GetFields();
                                for (int i = 0; i < tum_degerler.Length; i++)
                                {
                                        // The field's current value is the seed for its own
                                        // decoding, which lets nested objects and collections be
                                        // filled in place rather than replaced. The field's
                                        // declared type picks the branch. Static public fields are
                                        // also set, because GetFields() returns them too.
                                        tum_degerler[i].SetValue(veri_obj, Byte_Object(veri_byte, tum_degerler[i].GetValue(veri_obj), ref isaret, tum_degerler[i].FieldType));
                                }
                                // When a seed was passed in, the same instance comes back, now
                                // holding the decoded field values.
                                return veri_obj;
                        }
                        #endregion other
                        #endregion object
                }
                #endregion Deserilestir
                #region olustur
                /// <summary>
                /// Makes a default seed for a type: an empty array for array types, and an empty
                /// string for string, which has no parameterless constructor. For any other type it
                /// calls Activator.CreateInstance. That gives the zero value for a value type and
                /// needs a public parameterless constructor for a class, throwing otherwise.
                /// Interfaces and abstract classes cannot be created here at all.
                /// </summary>
                private static object Olustur(Type tip)
                {
                        if (tip.IsArray) return Array.CreateInstance(tip.GetElementType(), 0);
                        if (tip == typeof(string)) return "";
                        return Activator.CreateInstance(tip);
                }
                #endregion olustur

                /// <summary>
                /// Only the tick count is stored, as 8 bytes. The DateTime's kind is not kept, so
                /// Byte_Object reads the value back as DateTimeKind.Unspecified.
                /// </summary>
                private static byte[] Datetime_Byte(DateTime date_time)
                {
                        return BitConverter.GetBytes(date_time.Ticks);
                }
        }
}
