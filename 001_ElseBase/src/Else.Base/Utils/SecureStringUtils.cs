using System.Linq;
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
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));
            }
        }
    }
}
