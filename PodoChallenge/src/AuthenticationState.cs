/*
 * Exposes one static OAuth2Authenticator field shared across the app; the constructor does
 * nothing.
 */
using Xamarin.Auth;

namespace PodoChallenge
{
    public class AuthenticationState
    {
        public static OAuth2Authenticator Authenticator;
        public AuthenticationState()
        {
        }
    }
}
