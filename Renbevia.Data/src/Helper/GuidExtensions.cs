/*
 * Combines two GUIDs byte by byte with XOR over their ToByteArray forms, so swapping the arguments
 * gives the same result.
 */
using System;

namespace Renbevia.Data.Helper
{
    public static class GuidExtensions
    {
        internal static Guid Merge(Guid guid1, Guid guid2)
        {
            byte[] bytes = new byte[16];
            var bytesG1 = guid1.ToByteArray();
            var bytesG2 = guid2.ToByteArray();
            for (int i = 0; i < 16; i++)
            {
                bytes[i] = (byte)(bytesG1[i] ^ bytesG2[i]);
            }
            return new Guid(bytes);
        }
    }
}
