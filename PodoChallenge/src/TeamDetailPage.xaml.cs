/*
 * Shows one team's details. The view model fetches team data each time the page appears. The page
 * fills its controls only when a RefreshDetailPageMessage arrives: it shows the loader while
 * IsLoading is true, and otherwise copies the view model's participants, name and totals into the
 * view.
 */
using System;
using GalaSoft.MvvmLight.Messaging;
using PodoChallenge.Helpers;
using PodoChallenge.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PodoChallenge
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TeamDetailPage : ContentPage
    {
        private TeamDetailViewModel teamDetailViewModel;
        public TeamDetailPage(string teamId)
        {
            InitializeComponent();
            teamDetailViewModel = new TeamDetailViewModel
            {
                IsFrench = Settings.Language == "fr-FR",
                TeamID = teamId,
            };
            // Registration is tied to this page instance, so RefreshData runs for every such
            // message sent through the default messenger, even while the page is not shown.
            Messenger.Default.Register<RefreshDetailPageMessage>(this, RefreshData);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Data is fetched again on every appearance, not only the first.
            Device.BeginInvokeOnMainThread(() => { LoadDetails(); });

        }
        private async void LoadDetails()
        {
            await teamDetailViewModel.GetTeamData();
        }
        private void RefreshData(RefreshDetailPageMessage msg)
        {
            if (msg.IsLoading)
            {
                TeamLoaderIndicator.IsVisible = true;
            }
            else
            {
                TeamLoaderIndicator.IsVisible = false;
                TeamRankingListView.ItemsSource = teamDetailViewModel.Participants;

                NameTeamLabel.Text = teamDetailViewModel.TeamName;
                // The site name comes from Settings, not from the team data.
                SiteTeamLabel.Text = Settings.SiteName;

                SumStepLabel.Text = teamDetailViewModel.SumSteps;
                SumRankingLabel.Text = teamDetailViewModel.SumRank;
                AvgStepLabel.Text = teamDetailViewModel.AvgSteps;
                AvgRankingLabel.Text = teamDetailViewModel.AvgRank;
            }
        }
    }
}
