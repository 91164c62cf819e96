using System;
using System.Security.Cryptography;
using System.Text;

namespace SelleNix.Crypt
{
    public static class CryptUtil
    {
        /// <summary>
        /// Encrypts the UTF-8 text with an RSA public key in .NET XML form (&lt;RSAKeyValue&gt;), PKCS#1 v1.5
        /// padding; the result is Base64.
        /// </summary>
        public static string RSAEncrypt(string publicKey, string text)
        {
            using (var rsa = RSA.Create())
            {
                rsa.FromXmlString(publicKey);
                return Convert.ToBase64String(rsa.Encrypt(Encoding.UTF8.GetBytes(text), RSAEncryptionPadding.Pkcs1));
            }
        }
    }
}
