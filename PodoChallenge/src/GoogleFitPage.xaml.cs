/*
 * Gates onboarding on Google Fit being installed: the Next button is shown only when the Android
 * service reports the app present, and the install button hands off to that service. The check
 * runs at construction and again on every appearance, so returning from an install updates the
 * button.
 */
using System;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Ioc;
using PodoChallenge.Services.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PodoChallenge
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GoogleFitPage : ContentPage
    {
        private IAndroidServices androidServices;
        private bool isInstall;

        public GoogleFitPage()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);

            androidServices = SimpleIoc.Default.GetInstance<IAndroidServices>();

            isInstall = androidServices.IsGoogleFitInstalled();

            NextButton.IsVisible = isInstall;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Re-resolves only if the field was cleared.
            if (androidServices == null)
                androidServices = SimpleIoc.Default.GetInstance<IAndroidServices>();
            isInstall = androidServices.IsGoogleFitInstalled();

            NextButton.IsVisible = isInstall;
        }

        private async void Next_Clicked(object sender, System.EventArgs e)
        {
            // Inserting the next page beneath this one and then popping removes this page from the
            // back stack, so Back from NameTeamPage does not return here.
            Navigation.InsertPageBefore(new NameTeamPage(), this);
            await Navigation.PopAsync().ConfigureAwait(false);
        }

        private void InstallGoogleFit_Clicked(object sender, System.EventArgs e)
        {
            androidServices.LaunchGoogleFit();
        }
    }
}
