namespace EvtaDor.Security
{
    using System;
    using System.Linq;
    using System.Text;
    using System.Security.Cryptography;

    /// <summary>
    /// 
    /// </summary>
    public class HashAndSignatureStatic
    {
        /// <summary>
        /// Возвращает ХЕШ (HMACSHA256) в виде Byte[].
        /// </summary>
        /// <param name="key"></param>
        /// <param name="textIn"></param>
        /// <param name="encoding"></param>
        /// <returns></returns>
        public static byte[] CreateHashHMACSHA256AsBytes(string key, string textIn, Encoding encoding = null)
        {
            if (encoding == null)
            {
                encoding = new UTF8Encoding(); // default
            }

            byte[] hash = null;

            using (var hmac = new HMACSHA256(encoding.GetBytes(key)))
            {
                hash = hmac.ComputeHash(encoding.GetBytes(textIn));
                return hash;
            }
        }

        /// <summary>
        /// Возвращает ХЕШ (HMACSHA256) в виде HEX-строки.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="textIn"></param>
        /// <returns></returns>
        public static string CreateHashHMACSHA256AsString(string key, string textIn)
        {
            byte[] hash = CreateHashHMACSHA256AsBytes(key, textIn, null);

            var sb = new StringBuilder();
            foreach (var x in hash)
            {
                sb.Append(x.ToString("X2"));
            }
            return sb.ToString();
        }

    }
}
