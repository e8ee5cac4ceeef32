/*
 * Slices and joins byte arrays, always allocating new arrays except when a single array is
 * combined.
 */
using System;
using System.Collections.Generic;

namespace R.Process
{
    public static class Rmath
    {
        /// <summary>
        /// Copies length bytes from index. For example, {1,2,3,4,5} with index 1 and length 2 gives
        /// {2,3}. Array.Copy throws if the range runs past the source.
        /// </summary>
        public static byte[] byteArrayCut(byte[] byteArray, int index, int length)
        {
            byte[] cutByteArray = new byte[length];

            System.Array.Copy(byteArray, index, cutByteArray, 0, length);

            return cutByteArray;
        }
        /// <summary>
        /// Copies everything from index to the end; an index equal to Length gives an empty array.
        /// </summary>
        public static byte[] byteArrayCut(byte[] byteArray, int index)
        {
            byte[] cutByteArray = new byte[byteArray.Length - index];

            System.Array.Copy(byteArray, index, cutByteArray, 0, byteArray.Length - index);

            return cutByteArray;
        }
        public static byte[] byteArrayCombine(params byte[][] byteArray)
        {
            // A single argument is returned as the same instance, not as a copy.
            if (byteArray.Length == 1) return byteArray[0];

            int total = 0, length = 0;
            for (int i = 0; i < byteArray.Length; i++)
            {
                total +=  byteArray[i].Length;
            }

            byte[] mergerByte = new byte[total];

            for (int i = 0; i < byteArray.Length; i++)
            {
                // Each array lands at the running offset. For example, {1,2} and {3} give a total
                // of 3, with offsets 0 then 2, producing {1,2,3}.
                byteArray[i].CopyTo(mergerByte, length);
                length += byteArray[i].Length;
            }
            return mergerByte;
        }

    }
}
