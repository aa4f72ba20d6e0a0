/*
 * Converts a byte array to BitConverter's uppercase hex-pair text with Constant.Dash stripped out.
 * A null array, or any other exception, yields an empty string.
 */
using System;

namespace FuncLib
{
    public static class ByteExtensions
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string ByteArrayToString(this byte[] b)
        {
            try { return BitConverter.ToString(b).Replace(Constant.Dash, null); }
            catch { return string.Empty; }
        }
    }
}
