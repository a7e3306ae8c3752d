using PodoChallenge.ViewModels;
using Xamarin.Forms;

namespace PodoChallenge.Tests
{
    public class AboutTests : PhoneTests
    {
        [Fact]
        public void AboutShowsLogosByLanguageAndDisconnectLogsOut()
        {
            LogInOnIos("alice@podo.test", "walk1234", "Français");
            var about = Run("tap SettingsButton");
            Assert.Contains("acf_fr.png", about);
            Assert.Contains("bel_fondation_fr.png", about);
            Assert.StartsWith("== LoginPage", Run("tap Déconnexion"));
            Assert.StartsWith("== PinCodeView", Start("iOS"));
        }

        [Fact]
        public void AboutHiddenButtonsMailAndClearTheLog()
        {
            LogInOnIos("alice@podo.test", "walk1234");
            var about = Run("tap SettingsButton");
            Assert.Contains("acf_en.png", about);
            Assert.Contains("bel_fondation_en.png", about);
            // DEBUG and CLEAR LOG are hidden, and Screen.Find refuses a hidden target, so every
            // button is shown first.
            Phone.Do(page =>
            {
                foreach (var button in page.Descendants().OfType<Button>())
                {
                    button.IsVisible = true;
                }
            });
            var mail = Run("tap DEBUG");
            // The mail stub prints the composed mail to the console, so it shows up in the output
            // of the tap.
            Assert.Contains("phone: mail to debug-log@mail.example: LOG ANDROID : Alice ID : 1\n", mail);
            Assert.Contains("StepCount : 4200;", mail);
            // After CLEAR LOG, the next debug mail must no longer carry the step count.
            Assert.DoesNotContain("StepCount", Run("tap CLEAR LOG", "tap DEBUG"));
        }

        [Fact]
        public void GoogleFitInfoFollowsTheManufacturer()
        {
            Environment.SetEnvironmentVariable("PODO_MANUFACTURER", "Samsung");
            var home = LogInOnAndroid("bob@podo.test", "google-bob-42");
            // Seven chart entries of "day count" each, and the last one must read 4200.
            Assert.Matches(@"chart: (\w+ \d+ \| ){6}\w+ 4200\n", home);
            var info = Run("tap StepInfoCounter");
            Assert.StartsWith("== GoogleFitInfoPage\n<Close>\n", info);
            Assert.Contains("Settings > Cloud & Accounts > Accounts", info);
            Assert.Contains("phone: opens the settings", Run("tap Go to settings"));
            Assert.StartsWith("== HomePage", Run("tap Close"));
            // The Essentials stub reads PODO_MANUFACTURER on every access, so the page text
            // changes without a restart.
            Environment.SetEnvironmentVariable("PODO_MANUFACTURER", "Google");
            Assert.Contains("Settings > Users & Accounts >", Run("tap StepInfoCounter"));
        }
    }

    public class HiddenPagesTests : PhoneTests
    {
        [Fact]
        public void BadgeTapShowsItsDescriptionUntilTheBackgroundIsTapped()
        {
            Start();
            var badges = Phone.Do(page => page.Navigation.PushAsync(new UserBadgesPage()));
            // A "- " line is one ListView row, with its texts joined by " | ".
            Assert.Contains("- Tout doucement | L'OMS | Les 10 kilomètres\n", badges);
            Assert.Contains("Faire plus de 10 000 pas en une journée", Run("tap L'OMS"));
            Assert.DoesNotContain("Faire plus de 10 000 pas", Run("tap DescriptionContainer"));
        }

        [Fact]
        public void AndroidSettingsPageOpensTheBatterySettingsThenGoesOn()
        {
            Start();
            Phone.Do(page => page.Navigation.PushAsync(new AndroidSettingsPage(new AndroidSettingsViewModel())));
            Assert.Contains("phone: opens the battery optimisation settings", Run("tap Open the settings"));
            Assert.StartsWith("== NameTeamPage", Run("tap NEXT"));
        }

        [Fact]
        public void TeamListCreatesTheParticipantInTheTappedTeam()
        {
            InitViewModel Olga(string mail) => new InitViewModel
            {
                Username = "Olga", UserMail = mail, Password = "pass1234", CountryID = "2", SiteID = "2", SiteName = "Bruxelles"
            };
            Start("iOS");
            var teams = Phone.Do(page => page.Navigation.PushAsync(new TeamListPage(Olga("alice@podo.test"))));
            Assert.Contains("- Team Bruxelles\n", teams);
            // The server answers Conflict for a mail that is already used, and the page shows that
            // as the connection error.
            Assert.Contains("ALERT Error: An internet connection is needed. [Ok]", Run("tap Team Bruxelles"));
            // Answering the alert leaves the user on the team list.
            Assert.StartsWith("== TeamListPage", Run("ok"));

            Phone.Do(page => page.Navigation.PushAsync(new TeamListPage(Olga("olga@podo.test"))));
            Assert.Contains("== HomePage", Run("tap Team Bruxelles"));
            Assert.Equal(2, Participant("olga@podo.test").teamID);
        }
    }
}
