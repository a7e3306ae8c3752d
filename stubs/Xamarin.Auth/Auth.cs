// Stand-in for Xamarin.Auth's Google sign-in: no browser and no Google server. The presenter signs in
// with the account named by PODO_GOOGLE_MAIL and PODO_GOOGLE_ID (unset: the user cancelled), and a
// request answers the userinfo call from that account. As Google does, only an account's first
// sign-in (its consent) brings a refresh token.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Auth
{
    public class Account
    {
        public Dictionary<string, string> Properties { get; } = new Dictionary<string, string>();
    }

    public class AuthenticatorCompletedEventArgs : EventArgs
    {
        public AuthenticatorCompletedEventArgs(Account account)
        {
            Account = account;
        }

        public bool IsAuthenticated => Account != null;
        public Account Account { get; }
    }

    public class OAuth2Authenticator
    {
        /// <summary>
        /// Every argument is ignored, so no client id, scope or URL is ever used, unlike
        /// Xamarin.Auth.
        /// </summary>
        public OAuth2Authenticator(string clientId, string clientSecret, string scope, Uri authorizeUrl, Uri redirectUrl, Uri accessTokenUrl, Func<IDictionary<string, string>, Task<string>> getUsernameAsync = null, bool isUsingNativeUI = false)
        {
        }

        public event EventHandler<AuthenticatorCompletedEventArgs> Completed;

        internal void OnCompleted(Account account) => Completed?.Invoke(this, new AuthenticatorCompletedEventArgs(account));
    }

    public class OAuth2Request
    {
        readonly Account account;

        public OAuth2Request(string method, Uri url, IDictionary<string, string> parameters, Account account)
        {
            this.account = account;
        }

        /// <summary>
        /// The answer comes from the account alone, whatever the method and URL, where Xamarin.Auth
        /// sends the request.
        /// </summary>
        public Task<Response> GetResponseAsync()
        {
            var text = Newtonsoft.Json.JsonConvert.SerializeObject(new { email = account.Properties["email"], id = account.Properties["id"] });
            return Task.FromResult(new Response(text));
        }
    }

    public class Response
    {
        readonly string text;

        public Response(string text)
        {
            this.text = text;
        }

        public string GetResponseText() => text;
    }
}

namespace Xamarin.Auth.Presenters
{
    public class OAuthLoginPresenter
    {
        static readonly HashSet<string> consented = new HashSet<string>();

        public void Login(OAuth2Authenticator authenticator)
        {
            var mail = Environment.GetEnvironmentVariable("PODO_GOOGLE_MAIL");
            var id = Environment.GetEnvironmentVariable("PODO_GOOGLE_ID");
            if (string.IsNullOrEmpty(mail) || string.IsNullOrEmpty(id))
            {
                authenticator.OnCompleted(null);
                return;
            }
            var account = new Account();
            account.Properties["email"] = mail;
            account.Properties["id"] = id;
            account.Properties["access_token"] = Guid.NewGuid().ToString("N");
            if (consented.Add(mail))
            {
                account.Properties["refresh_token"] = Guid.NewGuid().ToString("N");
            }
            authenticator.OnCompleted(account);
        }
    }
}
