/*
 * Declares one asynchronous operation that refreshes Google Fit access using a refresh token.
 */
using System.Threading.Tasks;
using PodoChallenge.Models;
using PodoChallenge.Services;

namespace PodoChallenge.Services.Interfaces
{
    public interface IGoogleFitService
    {
        Task RefreshToken(string refreshToken);
    }
}
