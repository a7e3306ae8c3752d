using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PodoChallenge.Helpers;
using PodoChallenge.ViewModels;
using PodoChallenge.ViewModels.ItemViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PodoChallenge
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TeamListPage : ContentPage
    {
        private InitViewModel initViewModel;

        public TeamListPage(InitViewModel initViewModel)
        {
            InitializeComponent();
            this.initViewModel = initViewModel;

            NavigationPage.SetHasNavigationBar(this, false);

            // Loads the team list on the UI thread without blocking it; the list fills in when the
            // teams arrive.
            Device.BeginInvokeOnMainThread(async () => await LoadTeams());
        }

        private async Task LoadTeams()
        {
            var teamList = await initViewModel.GetTeamList();
            var teamItems = new List<TeamItemViewModel>();
            foreach (var team in teamList)
            {
                var item = new TeamItemViewModel(team.name, team.id.ToString());
                teamItems.Add(item);
            }

            TeamListView.ItemsSource = teamItems;
            // Taps are handled only after the items are in place.
            TeamListView.ItemTapped += TeamListView_ItemTapped;
        }

        private async void TeamListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var item = (sender as ListView).SelectedItem as TeamItemViewModel;
            initViewModel.TeamID = item.Id;
            Settings.Username = initViewModel.Username;
            Settings.CountryID = initViewModel.CountryID;
            Settings.SiteID = initViewModel.SiteID;
            Settings.SiteName = initViewModel.SiteName;
            Settings.TeamID = initViewModel.TeamID;
            Settings.TeamName = item.Name;
            // Every profile choice is saved before the server call. UserID is set, and the device
            // marked synced, only once CreateUser returns an id; without one the user stays here.
            var userID = await initViewModel.CreateUser();
            if (userID == null)
            {
                await DisplayAlert(PodoChallenge.Resources.AppResource.Error, PodoChallenge.Resources.AppResource.NeedInternet, "Ok");
                return;
            }
            Settings.UserID = userID;
            Settings.IsSync = true;

            // Putting the home page beneath this page and then popping leaves the home page in
            // place of this one, so going back does not return to team selection.
            Navigation.InsertPageBefore(new HomePage(isFirstInstall: true), this);
            await Navigation.PopAsync().ConfigureAwait(false);
        }
    }
}
