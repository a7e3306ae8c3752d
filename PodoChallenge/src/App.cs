using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using PodoChallenge.Services;
using Xamarin.Forms;

namespace PodoChallenge
{
    public class App : Application
    {
        public App()
        {
            // These registrations must come before any page that resolves these services from
            // SimpleIoc.
            SimpleIoc.Default.Register<IPodoService, PodoService>();
            SimpleIoc.Default.Register<ICryptoService, CryptoService>();
            SimpleIoc.Default.Register<ILocalize, Localize>();

            MainPage = new NavigationPage(new SplashScreenPage());
        }

        protected override void OnResume()
        {
            // Every resume broadcasts RefreshStepMessage so subscribed pages can read the step
            // count again.
            Messenger.Default.Send(new RefreshStepMessage());
        }
    }
}
