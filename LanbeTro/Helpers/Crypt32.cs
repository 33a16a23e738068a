/*
 * Declares P/Invoke signatures for the CryptoAPI in advapi32.dll, along with the provider type and
 * algorithm ids they take. Callers acquire a provider context, create a hash on it, hash the data,
 * derive a key from that hash, then encrypt with the key. Each call returns false on failure, and
 * SetLastError keeps the error code for Marshal.GetLastWin32Error.
 */
using System;
using System.Runtime.InteropServices;

namespace LanbeTro.Helpers
{
    public enum CryptProv : uint
    {
        PROV_RSA_FULL = 1
    }

    public enum AlgIdVal : uint
    {
        CALG_MD5 = 0x8003,
        CALG_RC4 = 0x6801
    }

    /// <summary>
    /// The CryptoAPI functions of advapi32.dll (Windows only).
    /// </summary>
    public static class Crypt32
    {
        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool CryptAcquireContext(ref IntPtr hProv, string pszContainer, string pszProvider, uint dwProvType, uint dwFlags);

        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool CryptCreateHash(IntPtr hProv, uint algId, IntPtr hKey, uint dwFlags, ref IntPtr phHash);

        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool CryptHashData(IntPtr hHash, byte[] pbData, uint dataLen, uint flags);

        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool CryptDeriveKey(IntPtr hProv, int algId, IntPtr hBaseData, int flags, ref IntPtr phKey);

        /// <summary>
        /// Encryption is done in place in pbData. pdwDataLen goes in as the input length and comes
        /// back as the output length, which must fit in dwBufLen. A nonzero final marks the last
        /// block.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool CryptEncrypt(IntPtr hKey, IntPtr hHash, int final, uint dwFlags, byte[] pbData, ref uint pdwDataLen, uint dwBufLen);
    }
}
