using PodoServer;

namespace PodoChallenge.Tests
{
    public class StartTests : PhoneTests
    {
        [Fact]
        public void FreshPhoneFetchesThePinAndRetriesWhileTheAnswerIsEmpty()
        {
            var pinHash = ChallengeServer.Data.pinHash;
            // An empty PIN hash from the server is treated like a failed connection. The hash is
            // restored before "ok", so the retry gets the real one.
            ChallengeServer.Data.pinHash = "";
            try
            {
                Assert.Contains("ALERT Error: An internet connection is needed. [Retry]", Start());
            }
            finally
            {
                ChallengeServer.Data.pinHash = pinHash;
            }
            var screen = Run("ok");
            Assert.StartsWith("== PinCodeView", screen);
            // The PIN entry is empty after the retry.
            Assert.Contains("[PinView: ]", screen);
        }

        [Fact]
        public void SyncedPhoneOpensHomeInTheSavedLanguage()
        {
            Assert.Contains("== HomePage", LogInOnIos("alice@podo.test", "walk1234", "Français"));
            // A second start on the same data skips the PIN and keeps French.
            var screen = Start("iOS");
            Assert.Contains("== HomePage", screen);
            Assert.DoesNotContain("PinCodeView", screen);
            Assert.Contains("Moyenne mondiale", screen);
        }

        [Fact]
        public void OnlyTheRightPinOpensTheLanguagePage()
        {
            Start();
            Assert.Contains("ALERT Error: Wrong PIN Code [Ok]", Run("type PinView 135790"));
            Assert.StartsWith("== PinCodeView", Run("ok"));
            var screen = Run("type PinView 246810");
            Assert.StartsWith("== LanguagePage", screen);
            Assert.Contains("- Français\n- English\n", screen);
        }

        [Fact]
        public void LanguageSetsTheTextsAndLeadsOnByPlatform()
        {
            // After the language choice, Android goes to the Google Fit page and iOS goes straight
            // to account creation.
            Assert.StartsWith("== GoogleFitPage", Run(() => Start("Android"), "tap English"));
            var screen = Run(() => Start("iOS"), "tap Français");
            Assert.StartsWith("== NameTeamPage", screen);
            Assert.Contains("Créer un compte", screen);
            Assert.Contains("Confirmez le mot de passe", screen);
        }

        string Run(Func<string> start, string choice)
        {
            // Both starts use the same folder. The flow still begins at the PIN because no account
            // is stored yet.
            start();
            return Run("type PinView 246810", choice);
        }

        [Fact]
        public void ContinueShowsOnceGoogleFitIsInstalled()
        {
            Start();
            var screen = Run("type PinView 246810", "tap English");
            Assert.DoesNotContain("<CONTINUE>", screen);
            Assert.Contains("phone: opens the store and installs Google Fit", Run("tap Install Google Fit"));
            // CONTINUE only appears after the app is resumed from the store.
            Assert.Contains("<CONTINUE>", Run("resume"));
            Assert.StartsWith("== NameTeamPage", Run("tap CONTINUE"));
        }
    }
}
