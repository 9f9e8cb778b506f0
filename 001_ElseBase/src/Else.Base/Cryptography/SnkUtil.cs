/*
 * Turns data into a self-checking encrypted blob and back, with the AES key and the HMAC key both
 * derived from one public key. The assembly overloads take the key of the given assembly, or of
 * this one when null, and pass it to the byte-key methods. CreateAes and Mac both go through
 * DeriveKey, but with different purpose strings, so the two keys differ.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace Else.Base.Cryptography
{
    /// <summary>
    /// Encrypts and decrypts the program's data files (Config.data, ElseParameter.data,
    /// MasterData.data, AppData.data) with keys derived from the public key of the assembly that
    /// reads them: AES-256-CBC, then an HMAC-SHA256 over IV and cipher text, so that a file made
    /// for another key is refused. Layout: IV (16 bytes) | cipher text | HMAC (32 bytes).
    /// </summary>
    public static class SnkUtil
    {
        private const int IvLength = 16;
        private const int MacLength = 32;

        public static byte[] PublicAssemblyKeyDecryption(byte[] data, Assembly assembly, out bool isOldFormat)
        {
            // Data is read in one format here, so the out flag is set false.
            isOldFormat = false;
            return PublicKeyDecryption(data, (assembly ?? typeof(SnkUtil).Assembly).GetName().GetPublicKey());
        }

        public static byte[] PublicAssemblyKeyEncryption(byte[] data, Assembly assembly)
        {
            return PublicKeyEncryption(data, (assembly ?? typeof(SnkUtil).Assembly).GetName().GetPublicKey());
        }

        public static byte[] PublicKeyEncryption(byte[] data, byte[] publicKey)
        {
            using (var aes = CreateAes(publicKey))
            using (var encryptor = aes.CreateEncryptor())
            {
                // The IV is the one Aes.Create made for this instance, so each encryption yields a
                // different IV and cipher text.
                byte[] body = aes.IV.Concat(encryptor.TransformFinalBlock(data, 0, data.Length)).ToArray();
                return body.Concat(Mac(publicKey, body, body.Length)).ToArray();
            }
        }

        public static byte[] PublicKeyDecryption(byte[] data, byte[] publicKey)
        {
            // At least 48 bytes are needed: a 16-byte IV plus a 32-byte MAC, even with an empty
            // cipher text.
            if (data == null || data.Length < IvLength + MacLength)
            {
                throw new CryptographicException("The data file is too short.");
            }

            // For an 80-byte file, bodyLength is 48, the MAC covers bytes 0 to 47 and the cipher
            // text is bytes 16 to 47.
            int bodyLength = data.Length - MacLength;
            byte[] mac = Mac(publicKey, data, bodyLength);
            // The MAC is checked before decrypting, so data made with another key fails here
            // instead of as bad padding.
            if (!mac.SequenceEqual(data.Skip(bodyLength)))
            {
                throw new CryptographicException("The data file was not made for this program.");
            }

            using (var aes = CreateAes(publicKey))
            {
                aes.IV = data.Take(IvLength).ToArray();
                using (var decryptor = aes.CreateDecryptor())
                {
                    return decryptor.TransformFinalBlock(data, IvLength, bodyLength - IvLength);
                }
            }
        }

        private static byte[] DeriveKey(byte[] publicKey, string purpose)
        {
            if (publicKey == null || publicKey.Length == 0)
            {
                throw new CryptographicException("The assembly has no public key.");
            }

            using (var sha = SHA256.Create())
            {
                // SHA-256 over the ASCII purpose followed by the key gives 32 bytes, which is the
                // length of an AES-256 key.
                return sha.ComputeHash(Encoding.ASCII.GetBytes(purpose).Concat(publicKey).ToArray());
            }
        }

        private static Aes CreateAes(byte[] publicKey)
        {
            var aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            aes.Key = DeriveKey(publicKey, "Else.data.key");
            return aes;
        }

        private static byte[] Mac(byte[] publicKey, byte[] data, int length)
        {
            using (var hmac = new HMACSHA256(DeriveKey(publicKey, "Else.data.mac")))
            {
                return hmac.ComputeHash(data, 0, length);
            }
        }
    }
}
