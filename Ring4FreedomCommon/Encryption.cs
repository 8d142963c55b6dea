/*
 * Encrypts strings to Base64 text and decrypts them back with TripleDES, rebuilding the same key
 * on each call from the MD5 hash of PrivateCode.Code, so text decrypts only where the same key
 * setting is read.
 */
using System;
using System.Text;
using System.Security.Cryptography;
namespace Ring4FreedomCommon
{
    /// <summary>
    /// Container for all encryption/decryption functions.
    /// </summary>
    public class Encryption
    {
        // ENCRYPTION
        public string Encrypt(string original)
        {
            string PK = PrivateCode.Code;

            TripleDESCryptoServiceProvider tdesProvider;
            MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
            byte[] toHash = ASCIIEncoding.ASCII.GetBytes(PK);
            // MD5 yields 16 bytes, which is a valid TripleDES key size, so the hash is used
            // directly as the key.
            byte[] hash = hashmd5.ComputeHash(toHash);

            tdesProvider = new TripleDESCryptoServiceProvider();
            tdesProvider.Key = hash;
            // ECB mode uses no IV, which lets Decrypt rebuild the transform from the key alone.
            tdesProvider.Mode = CipherMode.ECB;
            byte[] toEncrypt = Encoding.UTF8.GetBytes(original);
            return Convert.ToBase64String(tdesProvider.CreateEncryptor().TransformFinalBlock(toEncrypt, 0, toEncrypt.Length));
        }

        // DECRYPTION
        public string Decrypt(string encrypted)
        {
            string PK = PrivateCode.Code;

            MD5CryptoServiceProvider hashmd5;
            TripleDESCryptoServiceProvider tdesProvider;
            hashmd5 = new MD5CryptoServiceProvider();
            byte[] hash = hashmd5.ComputeHash(ASCIIEncoding.ASCII.GetBytes(PK));
            tdesProvider = new TripleDESCryptoServiceProvider();
            tdesProvider.Key = hash;
            tdesProvider.Mode = CipherMode.ECB;
            // Input that is not valid Base64 throws FormatException here, and nothing in this
            // method catches it.
            byte[] toDecrypt = Convert.FromBase64String(encrypted);
            return Encoding.UTF8.GetString(tdesProvider.CreateDecryptor().TransformFinalBlock(toDecrypt, 0, toDecrypt.Length));
        }
    }
}
