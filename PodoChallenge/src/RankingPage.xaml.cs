/*
 * Shows the user's step ranking. The constructor subscribes Refresh to RefreshUserRankMessage and
 * queues an initial GetRankingData call on the main thread. GetRankingData asks the view model to
 * load, and on failure offers a retry or leaves the page. Each message then either shows the
 * loading state or fills the list and labels from the view model.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PodoChallenge.Services;
using PodoChallenge.Resources;
using GalaSoft.MvvmLight.Messaging;
using PodoChallenge.ViewModels;

namespace PodoChallenge
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RankingPage : ContentPage
    {
        RankingUserViewModel ViewModel;

        public RankingPage(RankingUserViewModel rankingUserViewModel)
        {
            InitializeComponent();

            ViewModel = rankingUserViewModel;
            Title = "Ranking";

            // Registering before queuing the load means a message sent during the load reaches
            // Refresh.
            Messenger.Default.Register<RefreshUserRankMessage>(this, Refresh);
            Device.BeginInvokeOnMainThread(GetRankingData);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        async void GetRankingData()
        {
            try
            {
                // If LoadRank throws, Retry queues this method again on the main thread and Cancel
                // pops the page.
                await ViewModel.LoadRank();
            }
            catch (Exception)
            {
                // Any failure gets the retry prompt.
                if (await DisplayAlert(AppResource.Error, AppResource.NeedInternet, AppResource.Retry, AppResource.Cancel))
                    Device.BeginInvokeOnMainThread(GetRankingData);
                else
                    await Navigation.PopAsync();
            }
            
        }

        void Refresh(RefreshUserRankMessage msg)
        {
            // A loading message only sets the loading text and indicator, so the list and totals
            // keep their old values.
            if(msg.IsLoading)
            {
                RankingLabel.Text = AppResource.Loading;
                LoaderIndicator.IsVisible = true;
               
                return;
            }

            LoaderIndicator.IsVisible = false;
            RankingListView.ItemsSource = ViewModel.ListUserRank;
            RankingLabel.Text = AppResource.YouRank + ViewModel.RankingUser;
            // Only a rank string of exactly "1" gets the First suffix. Any other value, such as
            // "3", gets RankOver.
            RankingLabel.Text += ViewModel.RankingUser == "1" ? AppResource.First : AppResource.RankOver;
            AverageLabel.Text = AppResource.ShortAvg + ViewModel.AverageSteps;
            TotalLabel.Text = AppResource.ShortTotal + ViewModel.TotalSteps;
        }
    }
}
