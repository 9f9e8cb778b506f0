/*
 * Stream-to-stream cryptography contract: each method reads from the input stream and writes its
 * result to the output stream. The symmetric variants are keyed by a password, and the asymmetric
 * ones by a key file. CheckKeyFileAccess tests a key file against a password.
 */
using System;
using System.IO;

namespace Else.Base.Cryptography
{
    public interface ICryptography : IDisposable
    {
        void EncryptSymmetric(Stream inStream, Stream outStream, string password);

        void DecryptSymmetric(Stream inStream, Stream outStream, string password);

        void EncryptSymmetricHMAC(Stream inStream, Stream outStream, string password);

        void DecryptSymmetricHMAC(Stream inStream, Stream outStream, string password);

        void EncryptAsymmetric(Stream inStream, Stream outStream, string keyFile);

        void DecryptAsymmetric(Stream inStream, Stream outStream, string keyFile, string password);

        bool CheckKeyFileAccess(string keyFile, string password);
    }
}
