/*
 * Shows a settings page with no navigation bar, passes its settings button to the injected view
 * model, and on next replaces itself with a NameTeamPage.
 */
using System;
using PodoChallenge.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PodoChallenge
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AndroidSettingsPage : ContentPage
    {
        AndroidSettingsViewModel ViewModel;

        public AndroidSettingsPage(AndroidSettingsViewModel androidSettingsViewModel)
        {
            this.InitializeComponent();
              NavigationPage.SetHasNavigationBar(this, false);
            this.ViewModel = androidSettingsViewModel;
        }

        private async void Next_Clicked(object sender, EventArgs e)
        {
            // The next page goes in below this one before the pop, so it takes this page's place
            // in the stack and back navigation cannot return here.
            Navigation.InsertPageBefore(new NameTeamPage(),this);
            await Navigation.PopAsync().ConfigureAwait(false);
        }

        private void Settings_Clicked(object sender, EventArgs e)
        {
            ViewModel.OpenSettings();
        }
    }
}
