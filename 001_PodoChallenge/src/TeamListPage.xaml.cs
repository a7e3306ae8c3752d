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

            // Blocks the constructor until the team list is loaded, so the list is filled before
            // the page is shown.
            Task.Run(LoadTeams).Wait();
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
            // Every profile choice is saved before the server call, and UserID is set only once
            // CreateUser returns.
            Settings.IsSync = true;

            Settings.UserID = await initViewModel.CreateUser();

            // Putting the home page beneath this page and then popping leaves the home page in
            // place of this one, so going back does not return to team selection.
            Navigation.InsertPageBefore(new HomePage(isFirstInstall: true), this);
            await Navigation.PopAsync().ConfigureAwait(false);
        }
    }
}
