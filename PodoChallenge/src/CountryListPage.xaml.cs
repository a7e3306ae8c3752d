/*
 * Shows countries fetched from the shared InitViewModel, sorted by name, and pushes a SiteListPage
 * with that same view model once a country is tapped. The tapped country's id is stored on the
 * view model before navigation. The list reloads each time the page appears, and any failed fetch
 * shows an alert and then schedules another load.
 */
using PodoChallenge.Models;
using PodoChallenge.Renderers;
using PodoChallenge.ViewModels.ItemViewModels;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PodoChallenge
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CountryListPage : ContentPage
    {
        ViewModels.InitViewModel initViewModel;
        public CountryListPage(ViewModels.InitViewModel initViewModel)
        {
            InitializeComponent();
            this.initViewModel = initViewModel;
            CountryListView.ItemTapped += CountryListView_ItemTapped;
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);
            LoaderIndicator.IsVisible = false;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // LoadCountry sets UI controls, so it is queued on the main thread; returning from
            // SiteListPage also refetches.
            Device.BeginInvokeOnMainThread(LoadCountry);
        }

        async void LoadCountry()
        {
            LoaderIndicator.IsVisible = true;

            System.Collections.Generic.List<TeamItemViewModel> countryItems = new System.Collections.Generic.List<TeamItemViewModel>();
            try
            {
                var response = await initViewModel.GetCountryList();
                // A null response still assigns an empty list as the ItemsSource.
                if (response != null)
                {
                    response = response.OrderBy(c => c.name).ToList();
                    foreach (Country country in response)
                    {
                        countryItems.Add(new TeamItemViewModel(country.name, country.id.ToString()));
                    }
                }
                CountryListView.ItemsSource = countryItems;
            }
            catch (Exception)
            {
                await DisplayAlert(PodoChallenge.Resources.AppResource.Error, PodoChallenge.Resources.AppResource.NeedInternet, PodoChallenge.Resources.AppResource.Retry);
                Device.BeginInvokeOnMainThread(LoadCountry);
            }
            LoaderIndicator.IsVisible = false;
        }

        async void CountryListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            TeamItemViewModel country = (sender as ListView).SelectedItem as TeamItemViewModel;
            initViewModel.CountryID = country.Id;
            await Navigation.PushAsync(new SiteListPage(initViewModel));
        }
    }
}
