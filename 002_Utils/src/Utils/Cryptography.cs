/*
 * Hashes a string's UTF-8 bytes with MD5 and returns the 16-byte digest as 32 lowercase
 * hexadecimal characters.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Utils
{
    public class Cryptography
    {
        public Cryptography()
        {
        }

        public static string md5(string strToEncrypt)
        {
            var ue = new UTF8Encoding();
            var bytes = ue.GetBytes(strToEncrypt);

            // hash bytes  
            var md5 = new MD5CryptoServiceProvider();
            var hashBytes = md5.ComputeHash(bytes);

            // Convert the hash bytes to a string (base 16)  
            string strResult = string.Empty;

            for (int i = 0; i < hashBytes.Length; i++)
            {
                // Byte 0x0A gives "a", which is padded to "0a"; without this padding the string
                // would shrink and the final PadLeft would put zeros in the wrong place.
                strResult += Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
            }

            return strResult.PadLeft(32, '0');
        }
    }
}
