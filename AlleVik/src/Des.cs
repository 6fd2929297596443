/*
 * Encrypts UTF-8 text into Base64 DES ciphertext in CBC mode, and Decode reverses it. Both methods
 * build the key and IV from the same static string, so Encode's output decodes only while that
 * string is unchanged.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using System.Data;
namespace AlleVik
{
    /// <summary>
    /// DES加解密
    /// </summary>
    public static class Des
    {
        /// <summary>
        /// Its ASCII bytes serve as both DES key and IV, so it must be exactly 8 ASCII characters,
        /// or the Key setter throws.
        /// </summary>
        private static string sKey = "YOUR_KEY";
        /// <summary>
        /// 加密字符串
        /// </summary>
        /// <param name="source">需要加密的字符串</param>
        /// <returns>加密后的字符串</returns>
        public static string Encode(string source)
        {
            using (DESCryptoServiceProvider desc = new DESCryptoServiceProvider())
            {
                byte[] _key = ASCIIEncoding.ASCII.GetBytes(sKey);
                byte[] _iv = ASCIIEncoding.ASCII.GetBytes(sKey);

                byte[] s = Encoding.UTF8.GetBytes(source);

                desc.Mode = CipherMode.CBC;
                desc.Key = _key;
                desc.IV = _iv;

                string text = "";

                using (MemoryStream ms = new MemoryStream())
                {
                    using (CryptoStream ws = new CryptoStream(ms, desc.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        ws.Write(s, 0, s.Length);
                        // Output is padded to whole 8-byte blocks: 5 UTF-8 bytes give one block
                        // and 8 give two. The last block only reaches ms here.
                        ws.FlushFinalBlock();
                        text = Convert.ToBase64String(ms.ToArray());
                    }
                }

                return text;
            }
        }

        /// <summary>
        /// 解密Base64编码后的字符串
        /// </summary>
        /// <param name="source">要解密的数据</param>
        /// <returns>解密后的字符串</returns>
        public static string Decode(string source)
        {
            // Invalid Base64 throws FormatException here. A wrong key or damaged data throws from
            // FlushFinalBlock, and neither is caught.
            byte[] sData = Convert.FromBase64String(source);
            // Mode and Padding stay at the provider defaults, CBC and PKCS7, which match Encode.
            using (DESCryptoServiceProvider desc = new DESCryptoServiceProvider())
            {
                desc.Key = ASCIIEncoding.ASCII.GetBytes(sKey);
                desc.IV = ASCIIEncoding.ASCII.GetBytes(sKey);
                using (MemoryStream ms = new MemoryStream())
                {
                    using (CryptoStream cs = new CryptoStream(ms, desc.CreateDecryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(sData, 0, sData.Length);
                        cs.FlushFinalBlock();
                        cs.Close();
                    }

                    string str = Encoding.UTF8.GetString(ms.ToArray());
                    ms.Close();
                    return str;
                }
            }
        }
    }
}
