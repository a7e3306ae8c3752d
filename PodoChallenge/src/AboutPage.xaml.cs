/*
 * Sets up an informational page whose two logo images use English or French files according to the
 * stored language setting, and handles three buttons. Logging out clears the stored session values
 * and swaps this page for a login page, one button emails the accumulated log text, and another
 * empties that log.
 */
using System;
using System.Collections.Generic;
using PodoChallenge.Helpers;
using PodoChallenge.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PodoChallenge
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AboutPage : ContentPage
	{
		public AboutPage()
		{
			InitializeComponent();
            // Any language value other than exactly "en" falls through to the French images.
            if (Settings.Language == "en"){
                acfLogo.Source = ImageSource.FromFile("acf_en.png");
                zenvaNoLogo.Source = ImageSource.FromFile("bel_fondation_en.png");
            } 
			else
			{
                acfLogo.Source = ImageSource.FromFile("acf_fr.png");
                zenvaNoLogo.Source = ImageSource.FromFile("bel_fondation_fr.png");
            }
            NavigationPage.SetHasNavigationBar(this, true);
		}

		async void Disconnect_Clicked(object sender, EventArgs e)
		{
            Settings.SyncDate = DateTime.MinValue;
            Settings.IsSync = false;
            Settings.Username = string.Empty;
            Settings.UserID = string.Empty;
            Settings.TeamName = string.Empty;
            Settings.TeamID = string.Empty;
            Settings.SiteName = string.Empty;
            Settings.SiteID = string.Empty;
            Settings.CountryName = string.Empty;
            Settings.CountryID = string.Empty;

            // Inserting the login page beneath this page before popping leaves the login page
            // visible, with no back entry to this page.
            Navigation.InsertPageBefore(new LoginPage(new InitViewModel()), this);
            await Navigation.PopAsync().ConfigureAwait(continueOnCapturedContext: false);
		}

       	async void Debug_Clicked(object sender, EventArgs e)
		{
           	// The subject carries the user name and ID so the sender of a mailed log can be
           	// identified.
           	await Email.ComposeAsync(new EmailMessage
			{
                Subject = "LOG ANDROID : " + Settings.Username + " ID : " + Settings.UserID,
                Body = Settings.LogText,
                To = new List<string>() { "debug-log@mail.example" }
            });
		}

		void Clear_Clicked(object sender, System.EventArgs e)
		{
            Settings.LogText = "";
		}
	}
}
