/*
 * Declares one contract for hashing a string with SHA-512 into a string.
 */
namespace PodoChallenge.Services
{
    public interface ICryptoService
    {
        string SHA512StringHash(string input);
    }
}
