/*
 * Shows the team average-ranking list and loads it when the page appears, unless the view model's
 * IsSync is already true. A load failure shows an alert: Retry schedules another load, and Cancel
 * hides the loader. RefreshTeamRankingMessage notifications from the default messenger switch
 * between the loader and the list, and rebind the list each time. Tapping a row opens that team's
 * detail page.
 */
using System;

using PodoChallenge.Renderers;
using PodoChallenge.ViewModels;
using Xamarin.Forms;

namespace PodoChallenge
{
    public partial class TeamRankingPage : ContentPage
    {
        RankingType RankingType;
        RankingViewModel rankingViewModel;

        public TeamRankingPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);

            rankingViewModel = new RankingViewModel()
            {
                SiteID = Helpers.Settings.SiteID,
                CountryID = Helpers.Settings.CountryID
            };

            // Refresh runs for every RefreshTeamRankingMessage sent through the default messenger.
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<RefreshTeamRankingMessage>(this, Refresh, false);

            RankingType = RankingType.AVERAGE;

            Title = PodoChallenge.Resources.AppResource.AverageRanking;
            TeamRankingListView.ItemsSource = rankingViewModel.ListAvgRanking;
            // Clearing the selection keeps rows from staying highlighted, so tapping the same row
            // again still raises ItemTapped.
            TeamRankingListView.ItemSelected += (sender, e) => TeamRankingListView.SelectedItem = null;
            TeamRankingListView.ItemTapped += TeamRankingListView_ItemTapped;
           
        }

        private void TeamRankingListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Every item must be a TeamRankingItemViewModel, or the cast throws
            // InvalidCastException.
            var item = (ViewModels.ItemViewModels.TeamRankingItemViewModel)e.Item;
            Navigation.PushAsync(new TeamDetailPage(item.TeamId));
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Loading is skipped while IsSync is true, so reappearing does not refetch.
            if (!rankingViewModel.IsSync)
                Device.BeginInvokeOnMainThread(GetTeamRankingList);
        }

        async void GetTeamRankingList()
        {
            try
            {
                await rankingViewModel.GetTeamRanking();
            }
            catch (Exception)
            {
                // Any failure offers a retry.
                bool answerRetry = await DisplayAlert(PodoChallenge.Resources.AppResource.Error, PodoChallenge.Resources.AppResource.NeedInternet, PodoChallenge.Resources.AppResource.Retry, PodoChallenge.Resources.AppResource.Cancel);
                // Retry queues a fresh call on the main thread, which starts the full try/catch
                // cycle again.
                if (answerRetry)
                    Device.BeginInvokeOnMainThread(GetTeamRankingList);
                else
                {
                    // Cancel reveals the list even if nothing loaded, so it may be empty.
                    TeamLoaderIndicator.IsVisible = false;
                    TeamLoaderIndicator.IsRunning = false;
                    TeamRankingListView.IsVisible = true;
                }

            }
           
        }

        void Refresh(RefreshTeamRankingMessage msg)
        {
            if (msg.IsLoading)
            {//Loader display
                TeamLoaderIndicator.IsVisible = true;
                TeamLoaderIndicator.IsRunning = true;
                TeamRankingListView.IsVisible = false;
            }
            else
            {//Data display
                TeamLoaderIndicator.IsVisible = false;
                TeamLoaderIndicator.IsRunning = false;
                TeamRankingListView.IsVisible = true;
            }
            // Rebinding on each message picks up ListAvgRanking even if the view model has
            // replaced that collection.
            TeamRankingListView.ItemsSource = rankingViewModel.ListAvgRanking;
        }
    }
}
