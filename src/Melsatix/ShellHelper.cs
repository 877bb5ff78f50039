namespace Melsatix
{
    using System;

    /// <summary>
    /// Helper methods for handling of IntPtrs
    /// </summary>
    static class ShellHelper
    {
        /// <summary>
        /// Retrieves the high word from an IntPtr
        /// </summary>
        /// <param name="ptr">IntPtr</param>
        /// <returns>high word</returns>
        /// <remarks>
        /// See http://www.pinvoke.net/default.aspx/Structures/STRRET.html "How to use STRRET with IntPtr"
        /// </remarks>
        public static uint HiWord(IntPtr ptr)
        {
            // Only the low 32 bits are used, so a 64-bit pointer reads like a 32-bit value; for
            // example 0x80001234 gives a high word of 0x8000.
            uint val = (uint) (ptr.ToInt64() & 0xFFFFFFFFL);
            if ((val & 0x80000000) == 0x80000000)
            {
                return (val >> 16);
            }
            return (val >> 16) & 0xFFFF;
        }

        /// <summary>
        /// Retrieves the low-order word from an IntPtr
        /// </summary>
        /// <param name="ptr">IntPtr</param>
        /// <returns>low word</returns>
        /// <remarks>
        /// See http://www.pinvoke.net/default.aspx/Structures/STRRET.html "How to use STRRET With IntPtr"
        /// </remarks>
        public static uint LoWord(IntPtr ptr)
        {
            // For example 0x80001234 gives a low word of 0x1234.
            uint val = (uint) (ptr.ToInt64() & 0xFFFFFFFF);
            return val & 0xFFFF;
        }
    }
}
