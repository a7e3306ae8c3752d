/*
 * Shows a language picker and, on a tap, applies the chosen culture to the platform locale
 * service, the resource strings and the saved settings. It then swaps this page for the next setup
 * page, which is GoogleFitPage on Android and NameTeamPage elsewhere. The page has to sit inside a
 * NavigationPage for the swap to work.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PodoChallenge.Resources;
using PodoChallenge.ViewModels.ItemViewModels;
using System.Collections.Generic;
using PodoChallenge.Models;
using GalaSoft.MvvmLight.Ioc;
using System.Globalization;
using PodoChallenge.Helpers;

namespace PodoChallenge
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LanguagePage : ContentPage
    {
        public LanguagePage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);

            // The ids "1" and "2" are the keys matched by the switch in the tap handler, so both
            // places must stay in step.
            var languages = new List<TeamItemViewModel>()
            {
                new TeamItemViewModel("Français", "1"),
                new TeamItemViewModel("English", "2")
            };
            LanguageListView.ItemsSource = languages;

            LanguageListView.ItemTapped += LangListView_ItemTapped;
        }

        private async void LangListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            ListView lv = sender as ListView;
            TeamItemViewModel item = lv.SelectedItem as TeamItemViewModel;

            var localize = SimpleIoc.Default.GetInstance<ILocalize>();

            // An id with no case leaves every culture setting unchanged but still navigates on.
            switch(item.Id)
            {
                case "1":
                    localize.SetLocale("fr-FR");
                    AppResource.Culture = new CultureInfo("fr-FR");
                    Settings.Language = "fr-FR";
                    break;
                case "2":
                    localize.SetLocale("en");
                    AppResource.Culture = new CultureInfo("en");
                    Settings.Language = "en";
                    break;

            }

            if(Device.RuntimePlatform == Device.Android)
            {
                // Putting the next page below this one and then popping removes this page from the
                // stack, so Back cannot return to it.
                Navigation.InsertPageBefore(new GoogleFitPage(), this);
                await Navigation.PopAsync().ConfigureAwait(false);
            }
            else
            {
                Navigation.InsertPageBefore(new NameTeamPage(), this);
                await Navigation.PopAsync().ConfigureAwait(false);
            }

        }
    }
}
