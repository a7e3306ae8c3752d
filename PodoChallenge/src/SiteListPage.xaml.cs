/*
 * Loads the site list when the page appears, sorts it by name and shows each site as an item in
 * the list. Tapping a site copies its id and name into the init view model and the stored
 * settings, then asks the view model to create the user. On success it stores the returned user
 * id, marks the device as synced and puts the home page in this page's place. The black grid is
 * shown while a tap is processed and hidden again on each appearance or after a failed creation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using PodoChallenge.Helpers;
using PodoChallenge.Models;
using PodoChallenge.Resources;
using PodoChallenge.ViewModels;
using PodoChallenge.ViewModels.ItemViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PodoChallenge
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SiteListPage : ContentPage
    {
        private InitViewModel initViewModel;

        public SiteListPage(InitViewModel initViewModel)
        {            
            InitializeComponent();
            this.initViewModel = initViewModel;
            NavigationPage.SetHasNavigationBar(this, true);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            BlackGrid.IsVisible = false;
            // Loading is queued on the main thread and runs on every appearance, including a
            // return to this page.
            Device.BeginInvokeOnMainThread(LoadSite);
        }

        async void LoadSite()
        {
            try
            {                
                LoaderIndicator.IsVisible = true;
                // Sorting by name makes the list alphabetical; an empty result simply shows an
                // empty list.
                List<Site> siteList = (await initViewModel.GetSiteList()).OrderBy(s => s.name).ToList();
                var itemList = new List<TeamItemViewModel>();
                foreach(var site in siteList)
                {
                    var item = new TeamItemViewModel(site.name, site.id.ToString());
                    itemList.Add(item);
                }
                SiteListView.ItemsSource = itemList;
                // Detached first, so a return to this page that loads again leaves one handler.
                SiteListView.ItemTapped -= SiteListView_ItemTapped;
                SiteListView.ItemTapped += SiteListView_ItemTapped;
                LoaderIndicator.IsVisible = false;
            }
            catch (Exception)
            {
                // Any failure retries, after the alert is dismissed.
                LoaderIndicator.IsVisible = false;
                await DisplayAlert(AppResource.Error, AppResource.NeedInternet, AppResource.Retry);
                Device.BeginInvokeOnMainThread(LoadSite);
            }
        }

        async void SiteListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            BlackGrid.IsVisible = true;
            // The tapped item is read from the list's selection, not from the event arguments.
            var currentSite = (sender as ListView).SelectedItem as TeamItemViewModel;
            initViewModel.SiteID = currentSite.Id;
            initViewModel.SiteName = currentSite.Name;
            // The team id takes the site id, both here and in the settings below, so site and team
            // stay equal.
            initViewModel.TeamID = currentSite.Id;

            Settings.Username = initViewModel.Username;
            Settings.CountryID = initViewModel.CountryID;
            Settings.SiteID = initViewModel.SiteID;
            Settings.TeamID = initViewModel.SiteID;
            Settings.SiteName = initViewModel.SiteName;
            var userID = await initViewModel.CreateUser();
            // A null or "0" id means the user was not created: the device stays unsynced and the
            // user stays on this page to choose again.
            if(userID == null || userID == "0")
            {
                BlackGrid.IsVisible = false;
                await DisplayAlert(AppResource.Error, AppResource.NeedInternet, "Ok");
                return;
            }
            Settings.UserID = userID;

            Settings.IsSync = true;            
            // Inserting the home page below this one and then popping leaves the home page where
            // this page was.
            Navigation.InsertPageBefore(new HomePage(true), this);
            await Navigation.PopAsync().ConfigureAwait(false);
        }

    }
}
