/*
 * Declares the COM interface through which an assembly file's strong-name signature is checked.
 * Only StrongNameSignatureVerificationEx is meant to be called, and it must sit after the twenty
 * placeholder methods to match the native method table.
 */
using System;
using System.Runtime.InteropServices;

namespace Else.Base.Utils
{
    /// <summary>
    /// The .NET Framework's COM strong-name service (ICLRStrongName). The methods before
    /// StrongNameSignatureVerificationEx only hold their places in the interface's table.
    /// </summary>
    [ComImport, Guid("9FD93CCF-3280-4391-B3A9-96E1CDE77C8D"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IClrStrongName
    {
        /// <summary>
        /// These declarations must keep this order and count; removing or reordering one would make
        /// the call below land on a different native method.
        /// </summary>
        void GetHashFromAssemblyFile();
        void GetHashFromAssemblyFileW();
        void GetHashFromBlob();
        void GetHashFromFile();
        void GetHashFromFileW();
        void GetHashFromHandle();
        void StrongNameCompareAssemblies();
        void StrongNameFreeBuffer();
        void StrongNameGetBlob();
        void StrongNameGetBlobFromImage();
        void StrongNameGetPublicKey();
        void StrongNameHashSize();
        void StrongNameKeyDelete();
        void StrongNameKeyGen();
        void StrongNameKeyGenEx();
        void StrongNameKeyInstall();
        void StrongNameSignatureGeneration();
        void StrongNameSignatureGenerationEx();
        void StrongNameSignatureSize();
        void StrongNameSignatureVerification();

        /// <summary>
        /// PreserveSig returns the HRESULT as an int instead of throwing, and U1 passes each bool
        /// as a single byte.
        /// </summary>
        [PreserveSig]
        int StrongNameSignatureVerificationEx(
            [MarshalAs(UnmanagedType.LPWStr)] string filePath,
            [MarshalAs(UnmanagedType.U1)] bool forceVerification,
            [MarshalAs(UnmanagedType.U1)] out bool wasVerified);
    }
}
