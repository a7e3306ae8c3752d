/*
 * Runs the sign-up screen where a user names themselves before joining a team. On Android the mail
 * and password fields are hidden and a Google OAuth sign-in is used instead; on other platforms
 * the user fills in a form that is validated locally and then against the server. On Android the
 * constructor builds the shared authenticator and hooks Authenticator_Completed, so Next_Clicked
 * only starts the login and the result arrives through that handler. Both paths fill the same
 * InitViewModel and swap this page on the navigation stack for the next one.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using PodoChallenge.Helpers;
using PodoChallenge.Models;
using PodoChallenge.Renderers;
using PodoChallenge.Resources;
using PodoChallenge.ViewModels;
using Xamarin.Auth;
using Xamarin.Auth.Presenters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using Plugin.LocalNotifications;

namespace PodoChallenge
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NameTeamPage : ContentPage
    {
        /// <summary>
        /// The mail and fitness scopes are joined with a space in the constructor, so one
        /// authorization asks for both.
        /// </summary>
        public static string ScopeMail = "https://www.googleapis.com/auth/userinfo.email";
        public static string AuthorizeUrl = "https://accounts.google.com/o/oauth2/auth";
        public static string AccessTokenUrl = "https://www.googleapis.com/oauth2/v4/token";

        public static string ScopeFit = "https://www.googleapis.com/auth/fitness.activity.read";

        public static string RedirectUrl = "com.googleusercontent.apps.your-google-client-id:/oauth2redirect";

        /// <summary>
        /// One view model collects username, mail and password on either path and is passed to the
        /// next page, so values set here carry over.
        /// </summary>
        InitViewModel initViewModel;

        public NameTeamPage()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);

            // The button starts hidden. Elsewhere it fades in only once Entry_TextChanged accepts
            // the form, while the Android branch makes it visible straight away.
            NextButton.Opacity = 0;

            if (Settings.Language == "en")
            {
                ZenvaNoImage.Source = ImageSource.FromFile("zenvano_en.png");
            }
            else
            {
                ZenvaNoImage.Source = ImageSource.FromFile("zenvano_fr.png");
            }

            // All four entries share one handler, so any edit re-checks the whole form.
            NameEntry.TextChanged += Entry_TextChanged;
            MailEntry.TextChanged += Entry_TextChanged;
            PasswordEntry.TextChanged += Entry_TextChanged;
            ConfirmPasswordEntry.TextChanged += Entry_TextChanged;

            initViewModel = new InitViewModel();

            // Only the name entry stays visible on Android; mail and password come from the Google
            // account.
            if (Device.RuntimePlatform == Device.Android)
            {
                MailEntry.IsVisible = false;
                MailLabel.IsVisible = false;
                PasswordEntry.IsVisible = false;
                PasswordLabel.IsVisible = false;
                ConfirmPasswordEntry.IsVisible = false;
                ConfirmLabel.IsVisible = false;

                NextButton.Text = "Connect with Google";
                NextButton.Opacity = 1;

                // No client secret is passed, and the last argument asks Xamarin.Auth for its
                // native browser UI instead of an embedded web view.
                AuthenticationState.Authenticator = new OAuth2Authenticator("YOUR_GOOGLE_CLIENT_ID.apps.googleusercontent.com",
                                                                            null,
                                                                            ScopeFit + " " + ScopeMail,
                                                                           new Uri(AuthorizeUrl),
                                                                           new Uri(RedirectUrl),
                                                                           new Uri(AccessTokenUrl),
                                                                           null,
                                                                           true);

                // Completed fires when the presenter started in Next_Clicked finishes, whether the
                // user signed in or cancelled.
                AuthenticationState.Authenticator.Completed += Authenticator_Completed;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        void Entry_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Android needs no form validation, because its button always starts the Google login.
            if (Device.RuntimePlatform != Device.Android)
            {
                if (!string.IsNullOrWhiteSpace(NameEntry.Text) && !string.IsNullOrWhiteSpace(MailEntry.Text) && !string.IsNullOrWhiteSpace(PasswordEntry.Text) && !string.IsNullOrWhiteSpace(ConfirmPasswordEntry.Text))
                {
                    // Name and mail need at least 3 characters and each password at least 4. For
                    // example, a 3-character password keeps the button hidden because 3 < 4.
                    if (NameEntry.Text.Length >= 3 && MailEntry.Text.Length >= 3 && PasswordEntry.Text.Length >= 4 && ConfirmPasswordEntry.Text.Length >= 4)
                    {
                        NextButton.IsEnabled = true;
                        NextButton.Text = AppResource.NextButtonLabel;
                        NextButton.FadeTo(1, 300);
                    }
                    else
                    {
                        NextButton.IsEnabled = false;
                        NextButton.FadeTo(0, 300);
                    }
                }
                else
                {
                    NextButton.IsEnabled = false;
                    NextButton.FadeTo(0, 300);
                }
            }
        }

        async void Next_Clicked(object sender, EventArgs e)
        {
            // Disabled first so repeated taps cannot start overlapping checks; each early return
            // below enables it again.
            NextButton.IsEnabled = false;
            if (Device.RuntimePlatform == Device.Android)
            {
                initViewModel.Username = NameEntry.Text;
                var presenter = new OAuthLoginPresenter();
                // Login returns at once; the outcome is handled in Authenticator_Completed.
                presenter.Login(AuthenticationState.Authenticator);
            }
            else
            {
                NextButton.Text = AppResource.Checking;
                if (!CheckValidMail())
                {
                    await DisplayAlert(AppResource.Error, AppResource.CorrectEmail, "Ok");
                    NextButton.IsEnabled = true;
                    NextButton.Text = AppResource.NextButtonLabel;
                    return;
                }

                // The passwords are compared locally before any server call is made.
                if (ConfirmPasswordEntry.Text != PasswordEntry.Text)
                {
                    await DisplayAlert(AppResource.Error, AppResource.IdenticalPass, "Ok");
                    NextButton.IsEnabled = true;
                    NextButton.Text = AppResource.NextButtonLabel;
                    return;
                }

                initViewModel.Username = NameEntry.Text;
                initViewModel.UserMail = MailEntry.Text;
                initViewModel.Password = PasswordEntry.Text;
                // A true result from CheckUser is treated here as the mail already being
                // registered. Clearing the entry raises Entry_TextChanged, which re-checks the
                // form.
                if (await initViewModel.CheckUser())
                {
                    await DisplayAlert("Oops", AppResource.MailAlreadyUsed, "Ok");
                    initViewModel.UserMail = "";
                    MailEntry.Text = "";
                    NextButton.IsEnabled = true;
                    NextButton.Text = AppResource.NextButtonLabel;
                    return;
                }
                Settings.Username = initViewModel.Username;
                // Inserting the next page below this one and then popping replaces this page, so
                // Back does not return to sign-up.
                Navigation.InsertPageBefore(new CountryListPage(initViewModel), this);
                await Navigation.PopAsync().ConfigureAwait(false);
            }
        }


        /// <summary>
        /// Switches to the login page the same way, handing over the same view model.
        /// </summary>
        async void Login_Clicked(object sender, EventArgs e)
        {
            Navigation.InsertPageBefore(new LoginPage(initViewModel), this);
            await Navigation.PopAsync().ConfigureAwait(false);
        }

        bool CheckValidMail()
        {
            if (string.IsNullOrWhiteSpace(MailEntry.Text))
            {
                return false;
            }
            var txt = MailEntry.Text;
            // The local part must start with a letter or digit and have at least one more
            // character, so a one-character local part fails. Each domain label must end in a dot,
            // followed by a final label of at least two letters; case is ignored.
            var regexMail = new System.Text.RegularExpressions.Regex("^[a-z0-9][-a-z0-9._]+@([-a-z0-9]+\\.)+[a-z]{2,}$", RegexOptions.IgnoreCase);

            return regexMail.Match(txt).Success;
        }

        async void Authenticator_Completed(object sender, AuthenticatorCompletedEventArgs e)
        {
            // On cancel or failure the button is enabled again so the user can retry.
            if (!e.IsAuthenticated || e.Account == null)
            {
                NextButton.IsEnabled = true;
                return;
            }
            // The signed-in account supplies the token that authorizes the user-info request.
            var request = new OAuth2Request("GET", new Uri("https://www.googleapis.com/oauth2/v2/userinfo"), null, e.Account);
            var response = await request.GetResponseAsync();
            if (response != null)
            {
                var googleUser = JsonConvert.DeserializeObject<User>(response.GetResponseText());
                initViewModel.UserMail = googleUser.Email;
                // The Google account id is used as the password value, so the same account
                // produces the same credentials each time it signs in.
                initViewModel.Password = googleUser.Id;
                Settings.AccessToken = e.Account.Properties["access_token"];
                // A refresh token is not always returned, so the stored one is only replaced when
                // a new one is present.
                if (e.Account.Properties.ContainsKey("refresh_token"))
                    Settings.RefreshToken = e.Account.Properties["refresh_token"];

                // A known mail goes to the login path; otherwise the flow continues as a new
                // sign-up.
                if (await initViewModel.CheckUser())
                {
                    var rep = await initViewModel.LoginUser();
                    switch (rep.LoginResponse)
                    {
                        case LoginResponse.OK:
                            // The participant's id, name and team are saved so later pages start
                            // already synced.
                            Settings.UserID = rep.Participant.id.ToString();
                            Settings.Username = rep.Participant.pseudo;
                            Settings.IsSync = true;
                            Settings.SiteID = rep.Participant.teamID.ToString();
                            Settings.SiteName = rep.Participant.siteName;
                            Navigation.InsertPageBefore(new HomePage(true), this);
                            await Navigation.PopAsync().ConfigureAwait(false);
                            break;
                        // Both error cases keep the user on this page, with the button relabelled
                        // for another connect attempt.
                        case LoginResponse.MAIL_ERR:
                            await DisplayAlert(AppResource.Error, AppResource.MailNotExist, "Ok");
                            NextButton.IsEnabled = true;
                            NextButton.Text = AppResource.ConnectButton;
                            break;
                        case LoginResponse.PASSWORD_ERR:
                            await DisplayAlert(AppResource.Error, AppResource.PasswordIncorrect, "Ok");
                            NextButton.IsEnabled = true;
                            NextButton.Text = AppResource.ConnectButton;
                            break;
                    }
                    return;
                }

                // New Google users continue to country selection just as on the form path.
                Settings.Username = initViewModel.Username;
                Navigation.InsertPageBefore(new CountryListPage(initViewModel), this);
                await Navigation.PopAsync().ConfigureAwait(false);
            }
        }
    }
}
