/*
 * Error codes for cryptographic failures, with zero reserved for an undefined state.
 */
namespace Else.Base.Cryptography
{
    public enum CryptographyErrorCode
    {
        Undefined = 0,

        InvalidKeyFile,

        WrongKeyOrPassword,

        DecryptionFailed,

        WrongFileFormat,

        IntegrityCheckFailed,
    }
}
