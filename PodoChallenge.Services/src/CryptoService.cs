using System.Security.Cryptography;
using System.Text;

namespace PodoChallenge.Services
{
    public class CryptoService : ICryptoService
    {
        /// <summary>
        /// Returns the SHA-512 of the UTF-8 bytes as 128 lowercase hex characters, two per byte. A
        /// null input throws from GetBytes.
        /// </summary>
        public string SHA512StringHash(string input)
        {
            using (var sha = SHA512.Create())
            {
                var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(input));
                var builder = new StringBuilder(hash.Length * 2);
                foreach (var b in hash)
                {
                    builder.Append(b.ToString("x2"));
                }
                return builder.ToString();
            }
        }
    }
}
