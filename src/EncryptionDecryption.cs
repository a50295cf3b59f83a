/*
 * Encrypts and decrypts strings with TripleDES in ECB mode with PKCS7 padding under one fixed key
 * text, passing ciphertext around as Base64. Both methods derive the key the same way, from the
 * MD5 hash of the key text unless strEncType is "TDS_NOHASH". Text encrypted with one strEncType
 * therefore decrypts correctly only with a matching one.
 */
#region using

using System;
using System.Security.Cryptography;
using System.Text;

#endregion

namespace Sync
{
    internal class EncryptionDecryption
    {
        /// <summary>
        /// Key text for both methods. It is hashed to 16 bytes by MD5, or used as raw UTF-8 bytes
        /// with TDS_NOHASH, where TripleDES accepts only 16- or 24-byte keys.
        /// </summary>
        private const string SecurityKey = "SECURITY_KEY_16B";

        #region Decrypt

        /// <summary>
        /// Dectypts a base64 string
        /// </summary>
        /// <param name="cipherstring"></param>
        /// <param name="strEncType"></param>
        /// <returns></returns>
        public static string Decrypt(string cipherstring, string strEncType)
        {
            // Empty input returns empty; text that is not valid Base64 is returned unchanged, so
            // plain text passes through.
            if (cipherstring.Length > 0)
            {
                byte[] abytCipher;
                byte[] abytKey;
                try
                {
                    abytCipher = Convert.FromBase64String(cipherstring);
                }
                catch (FormatException)
                {
                    return cipherstring;
                }

                const bool useHashing = true;

                string strKey = SecurityKey;
                // useHashing is a constant true, so only strEncType decides; if MD5 fails, the raw
                // key bytes are used instead.
                if (useHashing && strEncType != "TDS_NOHASH")
                {
                    try
                    {
                        MD5CryptoServiceProvider objhashMD5 = new MD5CryptoServiceProvider();

                        abytKey = objhashMD5.ComputeHash(Encoding.UTF8.GetBytes(strKey));
                        objhashMD5.Clear();
                    }
                    catch (Exception e1)
                    {
                        TraceWriter.Write(TraceWriter.TraceType.FAILURE, "Caught Decrypt() \n" + e1.Message + "\n" + e1.StackTrace);
                        abytKey = Encoding.UTF8.GetBytes(strKey);
                    }
                }
                else
                {
                    abytKey = Encoding.UTF8.GetBytes(strKey);
                }

                TripleDESCryptoServiceProvider objTdescsp = new TripleDESCryptoServiceProvider();
                objTdescsp.Key = abytKey;
                objTdescsp.Mode = CipherMode.ECB;
                objTdescsp.Padding = PaddingMode.PKCS7;

                ICryptoTransform crypt2 = objTdescsp.CreateDecryptor();

                // Ciphertext made with another key or strEncType usually fails the PKCS7 padding
                // check and throws CryptographicException, which is not caught here.
                byte[] buffer2 = crypt2.TransformFinalBlock(abytCipher, 0, abytCipher.Length);
                objTdescsp.Clear();
                return Encoding.UTF8.GetString(buffer2);
            }
            return "";
        }

        #endregion

        #region Encrypt

        /// <summary>
        /// Encrypt string to Base64
        /// </summary>
        /// <param name="Toencrypt"></param>
        /// <param name="strEncType"></param>
        /// <returns></returns>
        public static string Encrypt(string Toencrypt, string strEncType)
        {
            // Empty input returns empty. The ciphertext length is a multiple of the 8-byte
            // TripleDES block and always gains padding, so 5 UTF-8 bytes become 8 and 8 bytes
            // become 16 before Base64.
            if (Toencrypt.Length > 0)
            {
                byte[] abytKey;
                byte[] abytToBeEncrypted = Encoding.UTF8.GetBytes(Toencrypt);

                const bool useHashing = true;

                string strKey = SecurityKey;

                // The key is derived exactly as in Decrypt, which is what lets Decrypt with the
                // same strEncType reverse this output.
                if (useHashing && strEncType != "TDS_NOHASH")     //use hashing
                {
                    try
                    {
                        MD5CryptoServiceProvider objhashMD5 = new MD5CryptoServiceProvider();
                        abytKey = objhashMD5.ComputeHash(Encoding.UTF8.GetBytes(strKey));
                        objhashMD5.Clear();
                    }
                    catch (Exception e1)
                    {
                        TraceWriter.Write(TraceWriter.TraceType.FAILURE, "Caught Encrypt() \n" + e1.Message + "\n" + e1.StackTrace);
                        abytKey = Encoding.UTF8.GetBytes(strKey);
                    }
                }
                else
                {
                    abytKey = Encoding.UTF8.GetBytes(strKey);
                }

                TripleDESCryptoServiceProvider objTdescsp = new TripleDESCryptoServiceProvider();
                objTdescsp.Key = abytKey;
                objTdescsp.Mode = CipherMode.ECB;
                objTdescsp.Padding = PaddingMode.PKCS7;


                ICryptoTransform crypt1 = objTdescsp.CreateEncryptor();

                byte[] buffer1 = crypt1.TransformFinalBlock(abytToBeEncrypted, 0, abytToBeEncrypted.Length);
                objTdescsp.Clear();

                return Convert.ToBase64String(buffer1, 0, buffer1.Length);
            }
            return "";
        }

        #endregion
    }


}
