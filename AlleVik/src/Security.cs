/*
 * Encrypts and decrypts strings with AES in ECB mode with PKCS7 padding under one static key, with
 * ciphertext as Base64 and plaintext as UTF-8. EncryptDt and EncryptRow call Encrypt for each
 * value. Each decryption method builds its own transform with the same settings instead of calling
 * Decrypt. The DataTable and DataRow helpers first check that both named columns exist, then write
 * into the target column. They report problems as a returned message, where an empty string means
 * success.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Security;
using System.Security.Cryptography;

namespace AlleVik
{
    /// <summary>
    /// AES 加密、解密操作类
    /// 加密模式：ECB
    /// 填充模式: PKCS5Padding
    /// 加密块大小：128
    /// </summary>
    public static class Security
    {
        #region 字段
        /// <summary>
        /// Its UTF-8 bytes become the AES key, so it must encode to 16, 24 or 32 bytes, or setting
        /// Key throws.
        /// </summary>
        private static string AESKey = "YOUR_AES_KEY_16B";
        #endregion

        #region 加密

        /// <summary>
        /// Dt表字符串批量加密
        /// </summary>
        /// <param name="dt">要加密的表</param>
        /// <param name="SouName">要加密的列</param>
        /// <param name="TagName">加密之后要保存到的列</param>
        /// <returns></returns>
        public static string EncryptDt(DataTable dt, string SouName, string TagName)
        {
            // A missing column returns a message naming the table and column before any row is
            // touched.
            if (!dt.Columns.Contains(SouName))
                return string.Format("表{0}不存在列{1}", dt.TableName, SouName);
            if (!dt.Columns.Contains(TagName))
                return string.Format("表{0}不存在列{1}", dt.TableName, TagName);

            // Exceptions from Encrypt are not caught here. A failure partway through the loop
            // leaves the earlier rows already overwritten.
            foreach (DataRow item in dt.Rows)
            {
                // A DBNull source turns into "" through ToString, so it encrypts to a single
                // padding block, 24 Base64 characters.
                item[TagName] = Encrypt(item[SouName].ToString());
            }

            return "";
        }

        /// <summary>
        /// 数据行字符串加密
        /// </summary>
        /// <param name="item">字段所在的行</param>
        /// <param name="SouName">要加密的列</param>
        /// <param name="TagName">加密之后要保存到的列</param>
        /// <returns></returns>
        public static string EncryptRow(DataRow item, string SouName, string TagName)
        {
            if (!item.Table.Columns.Contains(SouName))
                return string.Format("行不存在列{0}", SouName);
            if (!item.Table.Columns.Contains(TagName))
                return string.Format("行不存在列{0}", TagName);

            try
            {
                // Unlike EncryptDt, an encryption failure here comes back as the exception message
                // rather than being thrown.
                item[TagName] = Encrypt(item[SouName].ToString());
                return "";
            }
            catch (Exception err)
            {
                return err.Message;
            }
        }

        /// <summary>
        /// 字符串加密
        /// 加密类型：AES-ECB
        /// 填充类型：PKCS5Padding
        /// 编码方式：UTF-8
        /// </summary>
        /// <param name="encryptStr">要加密的字符串</param>
        /// <returns>string</returns>
        public static string Encrypt(string encryptStr)
        {
            byte[] keyValue = Encoding.UTF8.GetBytes(AESKey);
            // A null input makes GetBytes throw ArgumentNullException, which propagates to the
            // caller.
            byte[] toEncryptValue = Encoding.UTF8.GetBytes(encryptStr);

            // ECB uses no IV, so only the key and padding are set. The block size stays at the
            // Rijndael default of 128 bits.
            RijndaelManaged aes = new RijndaelManaged();//采用AES算法
            aes.Key = keyValue;
            aes.Mode = CipherMode.ECB;
            aes.Padding = PaddingMode.PKCS7;

            ICryptoTransform enc = aes.CreateEncryptor();
            // Output is padded to the next whole 16 bytes: 5 input bytes give 16 and 16 give 32,
            // which become 24 and 44 Base64 characters.
            byte[] encrypted = enc.TransformFinalBlock(toEncryptValue, 0, toEncryptValue.Length);
            return Convert.ToBase64String(encrypted, 0, encrypted.Length);
        }
        #endregion

        #region 解密
        /// <summary>
        /// Dt表字符串批量解密
        /// </summary>
        /// <param name="dt">要解密的表</param>
        /// <param name="SouName">要解密的列</param>
        /// <param name="TagName">解密之后要保存到的列</param>
        /// <returns></returns>
        public static string DecryptDt(DataTable dt, string SouName, string TagName)
        {
            if (!dt.Columns.Contains(SouName))
                return string.Format("表{0}不存在列{1}", dt.TableName, SouName);
            if (!dt.Columns.Contains(TagName))
                return string.Format("表{0}不存在列{1}", dt.TableName, TagName);

            foreach (DataRow item in dt.Rows)
            {
                try
                {
                    byte[] keyValue = Encoding.UTF8.GetBytes(AESKey);
                    // Bad Base64 or an unusable key throws to the outer catch. That stops the loop
                    // and returns the message, keeping the rows already written.
                    byte[] toDecryptValue = Convert.FromBase64String(item[SouName].ToString());
                    RijndaelManaged aes = new RijndaelManaged();
                    aes.Key = keyValue;
                    aes.Mode = CipherMode.ECB;
                    aes.Padding = PaddingMode.PKCS7;
                    ICryptoTransform dec = aes.CreateDecryptor();
                    // A row that fails to decrypt, for example through wrong padding, is skipped
                    // silently. Its target column keeps its old value and the loop moves on.
                    try
                    {
                        byte[] decrypted = dec.TransformFinalBlock(toDecryptValue, 0, toDecryptValue.Length);
                        item[TagName] = Encoding.UTF8.GetString(decrypted);
                    }
                    catch
                    { }
                }
                catch (Exception err)
                {
                    return err.Message;
                }
            }

            return "";
        }

        /// <summary>
        /// 数据行字符串解密
        /// </summary>
        /// <param name="item">字段所在的行</param>
        /// <param name="SouName">要解密的列</param>
        /// <param name="TagName">解密之后要保存到的列</param>
        /// <returns></returns>
        public static string DecryptRow(DataRow item, string SouName, string TagName)
        {
            if (!item.Table.Columns.Contains(SouName))
                return string.Format("行不存在列{0}", SouName);
            if (!item.Table.Columns.Contains(TagName))
                return string.Format("行不存在列{0}", TagName);

            // Both the outer and inner handlers return the exception message. The target column is
            // assigned only after decryption succeeds.
            try
            {
                byte[] keyValue = Encoding.UTF8.GetBytes(AESKey);
                byte[] toDecryptValue = Convert.FromBase64String(item[SouName].ToString());
                RijndaelManaged aes = new RijndaelManaged();
                aes.Key = keyValue;
                aes.Mode = CipherMode.ECB;
                aes.Padding = PaddingMode.PKCS7;
                ICryptoTransform dec = aes.CreateDecryptor();
                try
                {
                    byte[] decrypted = dec.TransformFinalBlock(toDecryptValue, 0, toDecryptValue.Length);
                    item[TagName] = Encoding.UTF8.GetString(decrypted);
                }
                catch (Exception err)
                { return err.Message; }
                return "";
            }
            catch (Exception err)
            {
                return err.Message;
            }
        }

        /// <summary>
        /// 解密字符串
        /// 解密类型：AES-ECB
        /// 填充类型：PKCS5Padding
        /// 编码方式：UTF-8
        /// </summary>
        /// <param name="decryptStr">要解密的字符串</param>
        /// <returns>成功：解密后的字符串，异常：错误原因</returns>
        public static string Decrypt(string decryptStr)
        {
            // A failure returns the exception message in place of the plaintext, so the result is
            // a string either way.
            try
            {
                byte[] keyValue = Encoding.UTF8.GetBytes(AESKey);
                byte[] toDecryptValue = Convert.FromBase64String(decryptStr);
                RijndaelManaged aes = new RijndaelManaged();
                aes.Key = keyValue;
                aes.Mode = CipherMode.ECB;
                aes.Padding = PaddingMode.PKCS7;
                ICryptoTransform dec = aes.CreateDecryptor();
                byte[] decrypted = dec.TransformFinalBlock(toDecryptValue, 0, toDecryptValue.Length);
                return Encoding.UTF8.GetString(decrypted);
            }
            catch (Exception err)
            {
                return err.Message;
            }
        }

        /// <summary>
        /// 解密字符串并转换为数值
        /// 解密类型：AES-ECB
        /// 填充类型：PKCS5Padding
        /// 编码方式：UTF-8
        /// </summary>
        /// <param name="decryptStr">要解密的字符串</param>
        /// <returns>成功：解密后的数值，异常：-1</returns>
        public static decimal DecryptToDecimal(string decryptStr)
        {
            // Any failure gives -1, whether bad Base64, wrong padding or text that is not a
            // number.
            try
            {
                byte[] keyValue = Encoding.UTF8.GetBytes(AESKey);
                byte[] toDecryptValue = Convert.FromBase64String(decryptStr);
                RijndaelManaged aes = new RijndaelManaged();
                aes.Key = keyValue;
                aes.Mode = CipherMode.ECB;
                aes.Padding = PaddingMode.PKCS7;
                ICryptoTransform dec = aes.CreateDecryptor();
                byte[] decrypted = dec.TransformFinalBlock(toDecryptValue, 0, toDecryptValue.Length);
                
                // Convert.ToDecimal parses with the current culture. A decrypted "12.5" gives
                // 12.5m under a culture that uses '.' as the decimal separator.
                return Convert.ToDecimal(Encoding.UTF8.GetString(decrypted));
            }
            catch
            {
                return -1;
            }
        }
        #endregion
    }

}
