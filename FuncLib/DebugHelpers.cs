using System;
using System.Diagnostics;

namespace FuncLib
{
    /// <summary>
    /// Debug output helpers
    /// </summary>
    class DebugHelper
    {
        /// <summary>
        /// Private Constructor
        /// </summary>
        // ReSharper disable once UnusedMember.Global
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private DebugHelper()
        {
        }

        /// <summary>
        /// Just a debug printing
        /// </summary>
        /// <param name="arr">Array to print</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void PrintByteArray(byte[] arr)
        {
            int i;
            for (i = 0; i < arr.Length; i++)
            {
                // (i + 9) % 8 is 0 exactly when i % 8 is 7, so every eighth byte (indices 7, 15,
                // …) is printed without a trailing comma.
                if ((i + 9) % 8 == 0)
                {
                    Debug.Print("{0}", arr[i].ToString());
                }
                else
                {
                    Debug.Print("{0}, ", arr[i].ToString());
                }
            }

            // After the loop i equals the array length, so a newline is added only when the last
            // group is short, e.g. for 10 bytes.
            if (i % 8 != 0)
            {
                Debug.Print(Environment.NewLine, " ");
            }
        }
    }
}
