using System;
using System.Runtime.CompilerServices;
using System.Text;

namespace EvviZo.Class
{
    public static class Utilities
    {
        /// <summary>
        /// Windows-1255, which LanguageUtils reads, comes from the code-pages provider, so it is
        /// registered when the assembly loads.
        /// </summary>
        [ModuleInitializer]
        internal static void RegisterCodePages()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        /// <summary>
        /// Hex text to bytes, two characters a byte: "9F27" gives { 0x9F, 0x27 }.
        /// </summary>
        public static byte[] StringToHexArray(string hex)
        {
            return Convert.FromHexString(hex);
        }

        /// <summary>
        /// Upper-case hex text of length bytes from offset.
        /// </summary>
        public static string HexArrayToString(byte[] data, int offset, int length)
        {
            return Convert.ToHexString(data, offset, length);
        }
    }
}
