/*
 * Shows a full-screen PIN page bound to the supplied view model. On success it replaces itself
 * with the language page; on error it shows an alert.
 */
using Xamarin.Forms;
using PodoChallenge.ViewModels;
using System;

namespace PodoChallenge
{
    public partial class PinCodeView : ContentPage
    {
        public PinCodeView(PinViewModel pinViewModel)
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            this.BindingContext = pinViewModel;
        }

        async void Handle_Success(object sender, EventArgs e)
        {
            // Inserting the language page below this one before popping leaves it on screen with
            // no back entry to the PIN page.
            Navigation.InsertPageBefore(new LanguagePage(), this);
            await Navigation.PopAsync().ConfigureAwait(false);
        }

        async void Handle_Error(object sender, EventArgs e)
        {
            await DisplayAlert(PodoChallenge.Resources.AppResource.Error, "Wrong PIN Code", "Ok");
        }
    }
}
