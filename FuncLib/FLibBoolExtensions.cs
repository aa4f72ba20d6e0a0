/*
 * Produces "1" for true and "0" for false by going through an integer conversion.
 */
using System;

namespace FuncLib
{
    public static class BoolExtensions
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string ToIntString(this bool b) => Convert.ToInt32(b).ToString();
    }
}
