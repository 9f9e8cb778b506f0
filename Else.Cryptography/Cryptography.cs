/*
 * Implements ICryptography with password-based AES and with OpenPGP through BouncyCastle, exported
 * via MEF. The symmetric path derives an AES key and a MAC key from the password and a fresh
 * random salt on each call, then writes salt, IV and cipher text. The HMAC variant appends a
 * 32-byte HMAC-SHA256, which decryption checks before decrypting. The asymmetric path encrypts to
 * the first encryption key in a public key file and decrypts with the matching secret key,
 * unlocked by a password. Inputs are read fully into memory first.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Else.Base.Cryptography;
using Org.BouncyCastle.Bcpg;
using Org.BouncyCastle.Bcpg.OpenPgp;
using Org.BouncyCastle.Security;

namespace Else.Cryptography
{
    /// <summary>
    /// The program's cryptography plug-in. Symmetric: AES-256-CBC with a key derived from the
    /// password (PBKDF2, random salt); layout salt | IV | cipher text, in the HMAC variant
    /// followed by an HMAC-SHA256 of all that. Asymmetric: OpenPGP with an armored key file.
    /// </summary>
    [Export(typeof(ICryptography))]
    public class Cryptography : ICryptography
    {
        private const int SaltLength = 16;
        private const int IvLength = 16;
        private const int MacLength = 32;
        /// <summary>
        /// Decryption recomputes the keys from the stored salt with these same values, so changing
        /// the lengths, the iteration count or the derivation order makes existing files
        /// unreadable.
        /// </summary>
        private const int Iterations = 10000;

        public void EncryptSymmetric(Stream inStream, Stream outStream, string password)
        {
            Encrypt(inStream, outStream, password, false);
        }

        public void DecryptSymmetric(Stream inStream, Stream outStream, string password)
        {
            Decrypt(ReadAll(inStream), outStream, password, false);
        }

        public void EncryptSymmetricHMAC(Stream inStream, Stream outStream, string password)
        {
            Encrypt(inStream, outStream, password, true);
        }

        public void DecryptSymmetricHMAC(Stream inStream, Stream outStream, string password)
        {
            Decrypt(ReadAll(inStream), outStream, password, true);
        }

        private static byte[] ReadAll(Stream stream)
        {
            using (var memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                return memory.ToArray();
            }
        }

        private static Aes CreateAes(string password, byte[] salt, out byte[] macKey)
        {
            // A null password is treated as an empty one, both when encrypting and when
            // decrypting.
            using (var derive = new Rfc2898DeriveBytes(password ?? string.Empty, salt, Iterations))
            {
                // Aes.Create supplies a random IV. Encrypt writes it out, and Decrypt replaces it
                // with the stored one.
                var aes = Aes.Create();
                // The order is fixed: the first 32 derived bytes form the AES-256 key and the next
                // 32 the MAC key, so swapping them breaks existing files.
                aes.Key = derive.GetBytes(32);
                macKey = derive.GetBytes(32);
                return aes;
            }
        }

        private static void Encrypt(Stream inStream, Stream outStream, string password, bool withMac)
        {
            byte[] salt = new byte[SaltLength];
            using (var random = RandomNumberGenerator.Create())
            {
                random.GetBytes(salt);
            }

            byte[] data = ReadAll(inStream);
            using (var aes = CreateAes(password, salt, out byte[] macKey))
            using (var encryptor = aes.CreateEncryptor())
            {
                // For example, a 100-byte input is padded to 112 bytes of cipher text, giving a
                // body of 16 + 16 + 112 = 144 bytes. The HMAC variant adds 32 more, for 176 bytes
                // in total.
                byte[] body = salt.Concat(aes.IV).Concat(encryptor.TransformFinalBlock(data, 0, data.Length)).ToArray();
                outStream.Write(body, 0, body.Length);
                if (withMac)
                {
                    using (var hmac = new HMACSHA256(macKey))
                    {
                        // The MAC covers the salt and IV as well as the cipher text.
                        outStream.Write(hmac.ComputeHash(body), 0, MacLength);
                    }
                }
            }
        }

        private static void Decrypt(byte[] data, Stream outStream, string password, bool withMac)
        {
            int length = data.Length - (withMac ? MacLength : 0);
            // The minimum size is salt, IV and one 16-byte block, because padding yields at least
            // one block even for empty input. Anything shorter is rejected as WrongFileFormat.
            if (length < SaltLength + IvLength + 16)
            {
                throw new CryptographicException(CryptographyErrorCode.WrongFileFormat.ToString());
            }

            using (var aes = CreateAes(password, data.Take(SaltLength).ToArray(), out byte[] macKey))
            {
                if (withMac)
                {
                    using (var hmac = new HMACSHA256(macKey))
                    {
                        // The stored MAC is compared before anything is decrypted, so a wrong
                        // password or altered bytes throw WrongKeyOrPassword.
                        if (!hmac.ComputeHash(data, 0, length).SequenceEqual(data.Skip(length)))
                        {
                            throw new CryptographicException(CryptographyErrorCode.WrongKeyOrPassword.ToString());
                        }
                    }
                }

                // The IV is taken from the 16 bytes that follow the salt.
                aes.IV = data.Skip(SaltLength).Take(IvLength).ToArray();
                using (var decryptor = aes.CreateDecryptor())
                {
                    byte[] plain = decryptor.TransformFinalBlock(data, SaltLength + IvLength, length - SaltLength - IvLength);
                    outStream.Write(plain, 0, plain.Length);
                }
            }
        }

        public void EncryptAsymmetric(Stream inStream, Stream outStream, string keyFile)
        {
            PgpPublicKey key;
            using (var keyStream = PgpUtilities.GetDecoderStream(File.OpenRead(keyFile)))
            {
                // Only the first encryption-capable key across all rings in the file is used. A
                // file without one throws InvalidKeyFile.
                key = new PgpPublicKeyRingBundle(keyStream).GetKeyRings().SelectMany(r => r.GetPublicKeys()).FirstOrDefault(k => k.IsEncryptionKey)
                    ?? throw new CryptographicException(CryptographyErrorCode.InvalidKeyFile.ToString());
            }

            byte[] data = ReadAll(inStream);
            // AES-256 with an integrity packet is used, which DecryptAsymmetric checks with
            // Verify.
            var generator = new PgpEncryptedDataGenerator(SymmetricKeyAlgorithmTag.Aes256, true, new SecureRandom());
            generator.AddMethod(key);
            // A 64 KiB buffer is used (1 << 16 = 65536 bytes). Disposing the literal stream and
            // then the encrypted stream finishes both packets.
            using (var encrypted = generator.Open(outStream, new byte[1 << 16]))
            using (var literal = new PgpLiteralDataGenerator().Open(encrypted, PgpLiteralData.Binary, PgpLiteralData.Console, data.Length, DateTime.UtcNow))
            {
                literal.Write(data, 0, data.Length);
            }
        }

        public void DecryptAsymmetric(Stream inStream, Stream outStream, string keyFile, string password)
        {
            // Only the first encrypted data list and the first public-key packet inside it are
            // used.
            var encrypted = new PgpObjectFactory(PgpUtilities.GetDecoderStream(inStream)).AllPgpObjects().OfType<PgpEncryptedDataList>().First()
                .GetEncryptedDataObjects().OfType<PgpPublicKeyEncryptedData>().First();
            // The secret key is looked up by the packet's KeyId. If the key ring holds no such
            // key, WrongKeyOrPassword is thrown.
            PgpPrivateKey key = ReadSecretKeys(keyFile).GetSecretKey(encrypted.KeyId)?.ExtractPrivateKey((password ?? string.Empty).ToCharArray())
                ?? throw new CryptographicException(CryptographyErrorCode.WrongKeyOrPassword.ToString());
            var literal = new PgpObjectFactory(encrypted.GetDataStream(key)).AllPgpObjects().OfType<PgpLiteralData>().First();
            literal.GetInputStream().CopyTo(outStream);
            // Verify comes after the data has been read to the end, since the integrity check
            // covers all of it.
            if (!encrypted.Verify())
            {
                throw new CryptographicException(CryptographyErrorCode.IntegrityCheckFailed.ToString());
            }
        }

        private static PgpSecretKeyRingBundle ReadSecretKeys(string keyFile)
        {
            using (var keyStream = PgpUtilities.GetDecoderStream(File.OpenRead(keyFile)))
            {
                return new PgpSecretKeyRingBundle(keyStream);
            }
        }

        public bool CheckKeyFileAccess(string keyFile, string password)
        {
            try
            {
                // Every secret key in every ring must unlock with the password.
                foreach (PgpSecretKey key in ReadSecretKeys(keyFile).GetKeyRings().SelectMany(r => r.GetSecretKeys()))
                {
                    key.ExtractPrivateKey((password ?? string.Empty).ToCharArray());
                }

                return true;
            }
            catch (Exception ex) when (ex is PgpException || ex is IOException)
            {
                // A failing key or an unreadable file gives false. A missing file also gives
                // false, because FileNotFoundException is an IOException. Other exceptions
                // propagate.
                return false;
            }
        }

        /// <summary>
        /// The plug-in holds nothing that needs releasing.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
