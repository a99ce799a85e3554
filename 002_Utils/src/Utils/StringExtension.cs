/*
 * Round-trips a string through ASCII encoding, so each character outside ASCII comes back as a
 * question mark.
 */
using System.Text;

namespace Utils
{
    public static class StringExtension
    {
        private static readonly ASCIIEncoding asciiEncoding = new ASCIIEncoding();
        public static string ToAscii(this string dirty)
        {
            byte[] bytes = asciiEncoding.GetBytes(dirty);
            string clean = asciiEncoding.GetString(bytes);

            return clean;
        }
    }
}
