/*
 * Plays a short fade and scale animation, then routes the user by whether the device has been
 * synced. An unsynced device fetches the hashed PIN, asking again after each alert until a
 * non-empty value arrives. It then replaces the splash with a PIN page that checks against that
 * value. A synced device applies the stored language to the platform locale and the resource
 * culture, then replaces the splash with the home page.
 */
using PodoChallenge.Helpers;
using PodoChallenge.Renderers;
using PodoChallenge.Resources;
using PodoChallenge.ViewModels;
using System;
using System.Globalization;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GalaSoft.MvvmLight.Ioc;

namespace PodoChallenge
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SplashScreenPage : ContentPage
    {
        public SplashScreenPage()
        {
            InitializeComponent();
            // Kept hidden until the animation shows it at zero opacity, so it fades in.
            LoadingText.IsVisible = false; 
            NavigationPage.SetHasNavigationBar(this, false);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Not awaited; navigation happens inside the animation method once it ends.
            AnimateView();
        }

        //Animate splashscreen
        private async Task AnimateView()
        {
            LoadingText.Opacity = 0;
            LoadingText.IsVisible = true;
            await LoadingText.FadeTo(1, 300);
            await PodoLogo.ScaleTo(1.1, 300);
            await PodoLogo.ScaleTo(0.8, 300);
            await PodoLogo.ScaleTo(1, 300);
            await LoadingText.FadeTo(0, 200);

            if (Settings.IsSync == false)
            {
                LoadingText.Text = "Récupération du code PIN...";
                await LoadingText.FadeTo(1, 200);
                var hashPIN = await new SplashViewModel().GetHashPIN();
                // There is no retry limit; each pass waits for the alert to be dismissed before
                // fetching again.
                while (string.IsNullOrEmpty(hashPIN))
                {
                    await DisplayAlert(AppResource.Error, AppResource.NeedInternet, AppResource.Retry);
                    hashPIN = await new SplashViewModel().GetHashPIN();
                }

                var pinCodeViewModel = new PinViewModel();
                pinCodeViewModel.CorrectPIN = hashPIN;
                Navigation.InsertPageBefore(new PinCodeView(pinCodeViewModel), this);
                await Navigation.PopAsync().ConfigureAwait(false);
            }
            else
            {
                // Both the locale and the resource culture are set before the home page is
                // created.
                SimpleIoc.Default.GetInstance<ILocalize>().SetLocale(Settings.Language);
                AppResource.Culture = new CultureInfo(Settings.Language);
                // Same insert-then-pop replacement as the PIN branch.
                Navigation.InsertPageBefore(new HomePage(false), this);
                await Navigation.PopAsync().ConfigureAwait(false);
            }
        }

    }
}
