using PodoChallenge.Services;
using PodoServer;

namespace PodoChallenge.Tests
{
    public class SignUpTests : PhoneTests
    {
        [Fact]
        public void IosAccountCreationChecksTheFormBeforeTheCountries()
        {
            ToAccountCreation("iOS");
            // NEXT stays hidden with the passwords typed this way and shows once both read "abcd".
            Assert.DoesNotContain("<NEXT>", Run("type NameEntry Ida", "type MailEntry ida@podo.test", "type PasswordEntry abc", "type ConfirmPasswordEntry abcd"));
            Assert.Contains("<NEXT>", Run("type PasswordEntry abcd"));

            Assert.Contains("ALERT Error: Please enter a valid email address. [Ok]", Run("type MailEntry ida-podo.test", "tap NEXT"));
            // An invalid address stays in the field after the alert.
            Assert.Contains("[MailEntry: ida-podo.test]", Run("ok"));
            Assert.Contains("ALERT Error: The passwords are not the same. [Ok]", Run("type MailEntry ida@podo.test", "type ConfirmPasswordEntry abce", "tap NEXT"));
            Assert.StartsWith("== NameTeamPage", Run("ok"));
            Assert.Contains("ALERT Oops: This email address is already used. [Ok]", Run("type ConfirmPasswordEntry abcd", "type MailEntry alice@podo.test", "tap NEXT"));
            // An address that is already used is cleared from the field.
            Assert.Contains("[MailEntry: ]", Run("ok"));

            Assert.StartsWith("== CountryListPage", Run("type MailEntry ida@podo.test", "tap NEXT"));
        }

        [Fact]
        public void CountryAndSiteChoiceCreatesTheParticipant()
        {
            ToAccountCreation("iOS");
            // The country list cannot load offline, and Retry is the only choice.
            var offline = Rerouted(nameof(Constants.GET_COUNTRIES), ClosedPort, () => Run("type NameEntry Jade", "type MailEntry jade@podo.test", "type PasswordEntry pace4321", "type ConfirmPasswordEntry pace4321", "tap NEXT"));
            Assert.Contains("ALERT Error: An internet connection is needed. [Retry]", offline);
            Assert.Contains("- Belgique\n- France\n", Run("ok"));
            Assert.Contains("ALERT Error: An internet connection is needed. [Retry]", Rerouted(nameof(Constants.GET_SITES), ClosedPort, () => Run("tap France")));
            var sites = Run("ok");
            Assert.StartsWith("== SiteListPage", sites);
            Assert.Contains("- Annecy\n- Lyon\n", sites);

            // After a resume, tapping the site still finishes the sign-up.
            Assert.Contains("== HomePage", Run("resume", "tap Lyon"));
            var jade = ChallengeServer.Data.participants.Single(p => p.mail == "jade@podo.test");
            // The password is stored as its SHA-512 hash; Lyon belongs to team 1.
            Assert.Equal(("Jade", 1, new Services.CryptoService().SHA512StringHash("pace4321")), (jade.pseudo, jade.teamID, jade.pwd));
        }

        [Fact]
        public void AndroidAccountCreationSignsInWithGoogle()
        {
            ToAccountCreation("Android");
            Assert.Contains("<Connect with Google>\n", Run("type NameEntry Kim", "tap Connect with Google"));

            SignInWithGoogle("bob@podo.test", "google-bob-42");
            // A Google account that already exists skips the country choice and opens home.
            Assert.Contains("== HomePage", Run("tap Connect with Google"));

            ToAccountCreation("Android");
            SignInWithGoogle("kim@gmail.test", "google-kim-7");
            Assert.StartsWith("== CountryListPage", Run("type NameEntry Kim", "tap Connect with Google"));
            // The Google variables still name kim. Since that sign-up was never finished, the
            // account is still new.
            ToAccountCreation("Android");
            Assert.StartsWith("== CountryListPage", Run("type NameEntry Kim", "tap Connect with Google"));
        }
    }
}
