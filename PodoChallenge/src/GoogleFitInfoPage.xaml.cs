/*
 * Shows help text about syncing Google Fit data, with a toolbar Close action that dismisses the
 * page from the modal stack and a Settings handler that hands off to the Android service. The
 * constructor resolves that service from the SimpleIoc container and picks the tutorial text by
 * device manufacturer.
 */
using System;
using GalaSoft.MvvmLight.Ioc;
using PodoChallenge.Services;
using PodoChallenge.Services.Interfaces;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PodoChallenge
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GoogleFitInfoPage : ContentPage
    {
        private IAndroidServices androidServices;

        public GoogleFitInfoPage()
        {
            InitializeComponent();
            androidServices = SimpleIoc.Default.GetInstance<IAndroidServices>();

            NavigationPage.SetHasNavigationBar(this, true);

            // Close uses PopModalAsync, so this page is expected to be shown modally.
            ToolbarItems.Add(new ToolbarItem("Close", null, async () =>
            {
                await Navigation.PopModalAsync(true);
            }));

            // Exact, case-sensitive match: any other manufacturer value, including a differently
            // cased one, gets the generic menu path.
            if (DeviceInfo.Manufacturer == "Samsung")
            {
                TutorialLabel.Text = "You can also force the update by going to the phone Settings > Cloud & Accounts > Accounts > 'Your Google Account' > Account sync > Click on the three dots > Sync Now.";
            }
            else
            {
                TutorialLabel.Text = "You can also force the update by going to the phone Settings > Users & Accounts > 'Your Google Account' > Account sync > Click on the three dots > Sync Now.";
            }
        }

        /// <summary>
        /// Relies on the service resolved in the constructor.
        /// </summary>
        private void Settings_Clicked(object sender, System.EventArgs e)
        {
            androidServices.LaunchSettings();
        }
    }
}
