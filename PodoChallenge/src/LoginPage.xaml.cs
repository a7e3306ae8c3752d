/*
 * Signs a participant in, either with a mail and password typed into the form or, on Android,
 * through Google OAuth in a sign-in presenter. Both paths fill UserMail and Password on the shared
 * InitViewModel and call LoginUser. On an OK result they store the participant's id, pseudo, team
 * and site in Helpers.Settings, then replace this page with HomePage on the navigation stack. On
 * Android the constructor hides the form fields and wires Authenticator_Completed, which fetches
 * the Google profile, stores tokens and checks the user before logging in. Mail or password errors
 * show an alert and restore the button.
 */
using System;
using PodoChallenge.Models;
using PodoChallenge.ViewModels;

using Xamarin.Auth;
using Xamarin.Auth.Presenters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

using Newtonsoft.Json;

using Plugin.LocalNotifications;
using PodoChallenge.Resources;

namespace PodoChallenge
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        /// <summary>
        /// Supplied by the caller and kept for the page's life: it carries the credentials into
        /// CheckUser and LoginUser, and its IsFromBug flag is read each time the page appears.
        /// </summary>
        InitViewModel initViewModel;

        /// <summary>
        /// Endpoints and scopes for the Google OAuth flow; they are read only when the Android
        /// authenticator is built in the constructor, so changing them afterwards does not affect
        /// an authenticator already created.
        /// </summary>
        public static string ScopeMail = "https://www.googleapis.com/auth/userinfo.email";
        public static string AuthorizeUrl = "https://accounts.google.com/o/oauth2/auth";
        public static string AccessTokenUrl = "https://www.googleapis.com/oauth2/v4/token";
        public static string ScopeFit = "https://www.googleapis.com/auth/fitness.activity.read";
        public static string RedirectUrl = "com.googleusercontent.apps.your-client-id:/oauth2redirect";

        public LoginPage(InitViewModel initViewModel)
        {
            InitializeComponent();

            this.initViewModel = initViewModel;

            // On Android the typed-credential form is hidden and NextButton becomes the Google
            // sign-in trigger, matching the platform branch in Connect_Click.
            if (Device.RuntimePlatform == Device.Android)
            {
                MailEntry.IsVisible = false;
                MailLabel.IsVisible = false;
                PasswordEntry.IsVisible = false;
                PasswordLabel.IsVisible = false;
                NextButton.Text = "Connect with Google";
                NextButton.Opacity = 1;
              
                // Android only: other platforms never set this authenticator, so Connect_Click
                // must branch on platform before using it. Both scopes go in one space-separated
                // string, requesting email and fitness-activity read access together.
                AuthenticationState.Authenticator = new OAuth2Authenticator(
              "YOUR_CLIENT_ID.apps.googleusercontent.com",
              null, ScopeFit + " " + ScopeMail,
              new Uri(AuthorizeUrl),
              new Uri(RedirectUrl),
              new Uri(AccessTokenUrl),
              null,
              true);
              AuthenticationState.Authenticator.Completed += Authenticator_Completed;
            }

            NavigationPage.SetHasNavigationBar(this, false);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // The flag is checked on every appearance, so the alert asking the user to log in
            // again shows each time the page comes back into view while IsFromBug stays true.
            if(initViewModel.IsFromBug)
            {
                await DisplayAlert(AppResource.Oops, AppResource.PleaseLogAgain, "Ok");
            }
        }
        #region NextButtonMethod

        void Connect_Click(object sender, EventArgs e)
        {
			if (Device.RuntimePlatform == Device.Android)
			{
				// Opens the Google sign-in UI; the result arrives later through
				// Authenticator_Completed, so this method returns at once and the form path below
				// is never reached on Android.
				var presenter = new OAuthLoginPresenter();
				presenter.Login(AuthenticationState.Authenticator);
				return;
			}

            Device.BeginInvokeOnMainThread(CheckConnection);
        }

        void CheckConnection()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                // The button is disabled and relabelled before the await so a second tap cannot
                // start another login while LoginUser runs; each error branch below restores both
                // the state and the label.
                NextButton.IsEnabled = false;
                NextButton.Text = AppResource.Connection;

                // Both fields must hold non-whitespace text; otherwise no request is made and the
                // AllFields alert shows instead.
                if (!string.IsNullOrWhiteSpace(MailEntry.Text) && !string.IsNullOrWhiteSpace(PasswordEntry.Text))
                {
                    initViewModel.Password = PasswordEntry.Text;
                    initViewModel.UserMail = MailEntry.Text;

                    var res = await initViewModel.LoginUser();

                    switch (res.LoginResponse)
					{
						case LoginResponse.OK:                        
                            // UserID and SiteID are stored as the string form of the participant's
                            // id and teamID, and IsSync is set to true on every successful login.
                            Helpers.Settings.UserID = res.Participant.id.ToString();
                            Helpers.Settings.Username = res.Participant.pseudo;
                            Helpers.Settings.IsSync = true;
                            Helpers.Settings.SiteID = res.Participant.teamID.ToString();
							Helpers.Settings.SiteName = res.Participant.siteName;

                            // Inserting HomePage below this page and then popping leaves HomePage
                            // in the login page's place, so going back does not return to the
                            // login screen.
                            Navigation.InsertPageBefore(new HomePage(true), this);
                            await Navigation.PopAsync().ConfigureAwait(false);
                            break;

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
                } 
                else
				{
                    await DisplayAlert(AppResource.Error, AppResource.AllFields, "Ok");
                    NextButton.IsEnabled = true;
                    NextButton.Text = AppResource.ConnectButton;
                }
            });
        }

        #endregion

        #region passwordGoogle

		async void CreateAccount_Clicked(object sender, EventArgs e)
		{
            // Swaps this page for NameTeamPage with the same insert-then-pop pattern that a
            // successful login uses for HomePage.
            Navigation.InsertPageBefore(new NameTeamPage(), this);
            await Navigation.PopAsync().ConfigureAwait(false);
        }

		#endregion

		#region GoogleLogin

		async void Authenticator_Completed(object sender, AuthenticatorCompletedEventArgs e)
		{
            // A cancelled or failed sign-in re-enables the button and stops before any token is
            // stored.
            if (!e.IsAuthenticated || e.Account == null)
            {
                NextButton.IsEnabled = true;
                return;
            }

            NextButton.IsEnabled = false;

			// The authenticated account signs this request for the Google profile, whose JSON is
			// deserialized into User for its Email and Id.
			var request = new OAuth2Request("GET", new Uri("https://www.googleapis.com/oauth2/v2/userinfo"), null, e.Account);
			var response = await request.GetResponseAsync();


			// A null response ends the handler with the button still disabled from the step above.
			if (response != null)
			{
				var account = JsonConvert.DeserializeObject<User>(response.GetResponseText());
                initViewModel.UserMail = account.Email;
                // The Google Id is placed in the Password field, so CheckUser and LoginUser
                // receive the same two fields the form path sets.
                initViewModel.Password = account.Id;

                // Tokens are saved before the user check, so they stay stored even when the user
                // is unknown. A repeat sign-in brings no refresh token and keeps the stored one.
                Helpers.Settings.AccessToken = e.Account.Properties["access_token"];
                if (e.Account.Properties.ContainsKey("refresh_token"))
                    Helpers.Settings.RefreshToken = e.Account.Properties["refresh_token"];

                // Only a user that CheckUser accepts goes on to LoginUser; otherwise the
                // MailNotExist alert shows, the same message as a MAIL_ERR result.
                if(await initViewModel.CheckUser())
				{
					LoginResponseValue res = await initViewModel.LoginUser();

					switch (res.LoginResponse)
					{
						case LoginResponse.OK:
                            Helpers.Settings.UserID = res.Participant.id.ToString();
                            Helpers.Settings.Username = res.Participant.pseudo;
                            Helpers.Settings.IsSync = true;
                            Helpers.Settings.SiteID = res.Participant.teamID.ToString();
                            Helpers.Settings.SiteName = res.Participant.siteName;

                            Navigation.InsertPageBefore(new HomePage(true), this);
                            await Navigation.PopAsync().ConfigureAwait(false);
                            break;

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
				}
                else
				{
                    await DisplayAlert(AppResource.Error, AppResource.MailNotExist, "Ok");
                    NextButton.IsEnabled = true;
                    NextButton.Text = AppResource.ConnectButton;
                }
			}
		}


		#endregion
	}
}
