using PodoServer;

namespace PodoChallenge.Tests
{
    public class LoginTests : PhoneTests
    {
        [Fact]
        public void IosLoginOpensHomeOrTellsWhatIsWrong()
        {
            ToAccountCreation("iOS");
            Assert.StartsWith("== LoginPage", Run("tap Log in"));
            // Only the mail is filled, so the fields check fails before the server is asked.
            Assert.Contains("ALERT Error: Please fill in all the fields. [Ok]", Run("type MailEntry alice@podo.test", "tap LOG IN"));
            Assert.Contains("ALERT Error: This email address is unknown. [Ok]", Run("ok", "type MailEntry nobody@podo.test", "type PasswordEntry walk1234", "tap LOG IN"));
            // The password error, rather than an unknown-address error, shows that a mail
            // containing '#' still matches the stored address.
            ChallengeServer.Data.participants.Add(new ParticipantRow { id = 70, pseudo = "Jo", mail = "jo#run@podo.test", pwd = "-", teamID = 1 });
            Assert.Contains("ALERT Error: The password is incorrect. [Ok]", Run("ok", "type MailEntry jo#run@podo.test", "tap LOG IN"));
            Assert.Contains("ALERT Error: The password is incorrect. [Ok]", Run("ok", "type MailEntry alice@podo.test", "type PasswordEntry walk4321", "tap LOG IN"));
            Assert.Contains("<LOG IN>", Run("ok"));
            var home = Run("type PasswordEntry walk1234", "tap LOG IN");
            Assert.Contains("== HomePage", home);
            Assert.Contains("World average", home);
        }

        [Fact]
        public void AndroidLoginSignsInWithGoogle()
        {
            ToAccountCreation("Android");
            Assert.Contains("<Connect with Google>\n", Run("tap Log in", "tap Connect with Google"));
            // The Google account is set through environment variables, which Dispose clears.
            SignInWithGoogle("nobody@gmail.test", "google-0");
            Assert.Contains("ALERT Error: This email address is unknown. [Ok]", Run("tap Connect with Google"));
            // A known mail with the wrong Google id is refused the same way as a wrong password.
            SignInWithGoogle("bob@podo.test", "google-bob-0");
            Assert.Contains("ALERT Error: The password is incorrect. [Ok]", Run("ok", "tap LOG IN"));
            SignInWithGoogle("bob@podo.test", "google-bob-42");
            Assert.Contains("== HomePage", Run("ok", "tap LOG IN"));
        }
    }
}
