/*
 * Round-trips a small UTF-8 XML payload through SnkUtil's public-key encryption and checks that
 * decrypting with the same assembly key restores it. Another key, a changed byte or a too-short
 * buffer each raise CryptographicException.
 */
using System.Security.Cryptography;
using System.Text;
using Else.Base.Cryptography;
using Else.Base.Utils;
using Xunit;

namespace Else.Tests.Base
{
    public class SnkUtilTests
    {
        private static readonly byte[] Xml = Encoding.UTF8.GetBytes("<session_data Owner=\"M\"/>");

        [Fact]
        public void DataFileDecryptsWithTheAssemblysPublicKey()
        {
            byte[] encrypted = SnkUtil.PublicAssemblyKeyEncryption(Xml, typeof(CSUtils).Assembly);

            Assert.NotEqual(Xml, encrypted);
            Assert.Equal(Xml, SnkUtil.PublicAssemblyKeyDecryption(encrypted, typeof(CSUtils).Assembly, out bool isOld));
            Assert.False(isOld);
            // The test assembly must carry the same public key as CSUtils.OwnPublicKey, so both
            // are signed with one key.
            Assert.Equal(CSUtils.OwnPublicKey, typeof(SnkUtilTests).Assembly.GetName().GetPublicKey());
        }

        [Fact]
        public void DataFileOfAnotherKeyOrChangedIsRefused()
        {
            byte[] encrypted = SnkUtil.PublicAssemblyKeyEncryption(Xml, typeof(CSUtils).Assembly);
            byte[] otherKey = typeof(Xunit.FactAttribute).Assembly.GetName().GetPublicKey();

            Assert.Throws<CryptographicException>(() => SnkUtil.PublicKeyDecryption(encrypted, otherKey));
            // Flipping the lowest bit of one byte is enough to make decryption fail, even with the
            // right key.
            encrypted[20] ^= 1;
            Assert.Throws<CryptographicException>(() => SnkUtil.PublicAssemblyKeyDecryption(encrypted, null, out _));
            Assert.Throws<CryptographicException>(() => SnkUtil.PublicKeyDecryption(new byte[10], CSUtils.OwnPublicKey));
        }
    }
}
