/*
 * Converts between plain strings and SecureString and protects text for the current Windows user.
 * EncryptString reads the SecureString back as a plain string, protects its UTF-8 bytes with DPAPI
 * and returns Base64. DecryptString reverses these steps into a read-only SecureString.
 * CreateMD5Hash stands apart from the others.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Text;

namespace Else.Base.Utils
{
    public static class SecureStringUtils
    {
        /// <summary>MD5 hash of the text's UTF-8 bytes as lower-case hex digits.</summary>
        public static string CreateMD5Hash(string text)
        {
            using (var md5 = MD5.Create())
            {
                // Each of the 16 hash bytes becomes two hex digits, so the result always has 32
                // characters; a byte of value 10, for example, gives "0a".
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));
            }
        }

        public static SecureString ToSecureString(this string text)
        {
            var secure = new SecureString();
            foreach (char c in text)
            {
                secure.AppendChar(c);
            }

            // After this call, appending to or changing the returned string throws, so callers get
            // a fixed copy of the text.
            secure.MakeReadOnly();
            return secure;
        }

        public static string ToInsecureString(this SecureString secure)
        {
            // The BSTR holds the text unencrypted in unmanaged memory until the finally block
            // zeroes and frees it, which also happens when the conversion throws.
            IntPtr ptr = Marshal.SecureStringToBSTR(secure);
            try
            {
                return Marshal.PtrToStringBSTR(ptr);
            }
            finally
            {
                Marshal.ZeroFreeBSTR(ptr);
            }
        }

        /// <summary>Encrypts the text for the current user (Windows DPAPI) as Base64.</summary>
        public static string EncryptString(this SecureString secure)
        {
            // No entropy is passed, so DecryptString must also pass null, and only the same
            // Windows user can unprotect the result.
            byte[] data = ProtectedData.Protect(Encoding.UTF8.GetBytes(secure.ToInsecureString()), null, DataProtectionScope.CurrentUser);
            return Convert.ToBase64String(data);
        }

        /// <summary>Decrypts a text that EncryptString made for the current user.</summary>
        public static SecureString DecryptString(this string encrypted)
        {
            // FromBase64String throws a FormatException for text that is not Base64, and Unprotect
            // throws a CryptographicException for data protected for another user or data that was
            // altered.
            byte[] data = ProtectedData.Unprotect(Convert.FromBase64String(encrypted), null, DataProtectionScope.CurrentUser);
            return Encoding.UTF8.GetString(data).ToSecureString();
        }
    }
}
