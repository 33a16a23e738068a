/*
 * Two string transforms. GetSHA256Hash returns the SHA-256 of the UTF-8 bytes as lowercase hex,
 * and EncryptData runs text through the Windows CryptoAPI and returns Base64. EncryptData chains a
 * provider context, an MD5 hash of a fixed key, an RC4 key derived from that hash and in-place
 * encryption. If any step before the encryption fails, it logs the error and returns an empty
 * string.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace LanbeTro.Helpers
{
    public class CryptographyHelper
    {
        /// <summary>
        /// A helper method to get the SHA256 hash for a given text.
        /// </summary>
        /// <param name="textData">The text to be hashed</param>
        public static string GetSHA256Hash(string textData)
        {
            using (SHA256 mySHA256 = SHA256.Create())
            {
                byte[] hashValue = mySHA256.ComputeHash(Encoding.UTF8.GetBytes(textData));
                var hashStringBuilder = new StringBuilder();
                for (int i = 0; i < hashValue.Length; i++)
                {
                    // "x2" gives two lowercase hex digits per byte, so the 32-byte digest becomes
                    // a 64-character string.
                    hashStringBuilder.Append(hashValue [i].ToString("x2"));
                }
                return hashStringBuilder.ToString();
            }
        }

        /// <summary>
        /// A method to Encrypt plain text using the CryptAcquireContext and crypt32.dll APIs
        /// </summary>
        /// <param name="textData">The plain text to be encrypted</param>
        public static string EncryptData(string textData)
        {
            char[] key = "ENCRYPTION_KEY_PLACEHOLDER".ToCharArray();
            IntPtr hProv;
            hProv = IntPtr.Zero;

            var retVar = Crypt32.CryptAcquireContext(ref hProv, null, "Microsoft Base Cryptographic Provider v1.0", (uint)CryptProv.PROV_RSA_FULL, 0);

            if (!retVar)
            {
                GarlanixTracer.TraceError($"Error while executing CryptAcquireContext in CryptographyHelper.EncryptData()");
                return string.Empty;
            }

            IntPtr hHash;
            hHash = IntPtr.Zero;

            retVar = Crypt32.CryptCreateHash(hProv, (uint)AlgIdVal.CALG_MD5, IntPtr.Zero, 0, ref hHash);

            if (!retVar)
            {
                GarlanixTracer.TraceError($"Error while executing CryptCreateHash in CryptographyHelper.EncryptData()");
                return string.Empty;
            }

            // CryptDeriveKey takes a hash object rather than raw bytes, so the key text is hashed
            // first and the session key is derived from that digest.
            var keyByteArray = Encoding.UTF8.GetBytes(key);
            var dwLen = (uint)Encoding.UTF8.GetByteCount(key);

            retVar = Crypt32.CryptHashData(hHash, keyByteArray, dwLen, 0);
            if (!retVar)
            {
                GarlanixTracer.TraceError($"Error while executing CryptHashData in CryptographyHelper.EncryptData()");
                return string.Empty;
            }

            IntPtr hKey;

            hKey = IntPtr.Zero;
            var algID = AlgIdVal.CALG_RC4;

            retVar = Crypt32.CryptDeriveKey(hProv, (int)algID, hHash, 0, ref hKey);

            if (!retVar)
            {
                GarlanixTracer.TraceError($"Error while executing CryptDeriveKey in CryptographyHelper.EncryptData()");
                return string.Empty;
            }

            // Copies the raw UTF-16 code units, two bytes per char, so "ab" becomes 4 bytes and
            // encodes to 8 Base64 characters.
            byte[] dataToEncrypt = new byte[textData.Length * 2];
            Buffer.BlockCopy(textData.ToCharArray(), 0, dataToEncrypt, 0, dataToEncrypt.Length);

            var dataLen = (uint)dataToEncrypt.Length;
            // This first call passes no buffer and only asks how many bytes the encrypted output
            // needs, which comes back in dataLen. The second call encrypts the array in place with
            // the final flag set.
            Crypt32.CryptEncrypt(hKey, IntPtr.Zero, 1, 0, null, ref dataLen, 0);

            var cryptLen = (uint)dataToEncrypt.Length;
            var originalLen = dataLen;
            Crypt32.CryptEncrypt(hKey, IntPtr.Zero, 1, 0, dataToEncrypt, ref cryptLen, originalLen);

            return Convert.ToBase64String(dataToEncrypt);
        }
    }
}
