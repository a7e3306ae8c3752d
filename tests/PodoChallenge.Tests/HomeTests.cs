using System.Globalization;
using PodoChallenge.Services;
using PodoServer;

namespace PodoChallenge.Tests
{
    public class HomeTests : PhoneTests
    {
        [Fact]
        public void HomeShowsAndSendsTheStepsAndSumsUpYesterdayOnANewDay()
        {
            // The shared server data is changed for this test only; the finally puts back 8 so
            // later tests in the collection see the usual event.
            ChallengeServer.Data.events[0].id = 9;
            try
            {
                HomeShowsAndSendsTheSteps();
            }
            finally
            {
                ChallengeServer.Data.events[0].id = 8;
            }
        }

        void HomeShowsAndSendsTheSteps()
        {
            var home = SignUpOnIos("Mia", "mia@podo.test");
            // Only today's 4200 is expected on a fresh sign-up, even though the steps file also
            // holds days 1 and 2.
            Assert.Matches(@"Today\n4200\nsteps\nAverage: \d+ steps\n", home);
            Assert.Matches(@"chart: (\w+ 0 \| ){5}\w+ 4200\n", home);
            // The backreference \1 requires the big world-average number to equal the one in the
            // sentence below it.
            Assert.Matches(@"\n(\d+)\nsteps\n\(StepInfoCounter\)\nWorld average\n\1 steps a day on average for all walkers\n", home);
            Assert.Equal(4200, StepsOn("mia@podo.test", 0));

            // Moving the last sync three days back makes the next start a new day. The yesterday
            // line compares day 1 with day 2: 9100 - 6500 = 2600.
            SetStored("SyncDate", DateTime.SpecifyKind(DateTime.Today.AddDays(-3), DateTimeKind.Utc));
            var nextDay = Start("iOS");
            Assert.Contains("Yesterday\n9100\nsteps\nup\n2600 more steps than the day before!\n", nextDay);
            // -1 means no row exists: the default steps file only reaches two days back.
            Assert.Equal((9100, 6500, -1), (StepsOn("mia@podo.test", 1), StepsOn("mia@podo.test", 2), StepsOn("mia@podo.test", 3)));
            Assert.DoesNotContain("Yesterday", Run("tap YesterdayContainer"));

            var offline = Rerouted(nameof(Constants.PARTICIPANT), ClosedPort, () => Start("iOS"));
            Assert.Contains("ALERT Error: An internet connection is needed. [Retry/Offline]", offline);
            Assert.Matches(@"Average: \d+ steps\n", Run("ok"));

            // Writing the steps file changes what the phone's counter reports; "resume" makes the
            // app read and send it.
            File.WriteAllText(StepsFile, "0 5000");
            Assert.Contains("Today\n5000\n", Run("resume"));
            Assert.Equal(5000, StepsOn("mia@podo.test", 0));
            File.WriteAllText(StepsFile, "0 5300");
            // The send goes to a missing route, so the server must keep the previous 5000.
            var refused = Rerouted(nameof(Constants.STEPS), Constants.SERVER_URL + "missing/", () => Run("tap RefreshButton"));
            Assert.Contains("ALERT Error: An internet connection is needed. [Retry/Offline]", refused);
            Assert.Equal(5000, StepsOn("mia@podo.test", 0));
            Run("cancel");
            File.WriteAllText(StepsFile, "0 5600");
            Assert.Contains("Today\n5600\n", Run("tap RefreshButton"));
            Assert.Equal(5600, StepsOn("mia@podo.test", 0));
        }

        [Fact]
        public void HomeBeforeTheEventTellsWhenTheChallengeStarts()
        {
            // The event start is moved ten days ahead and restored in the finally, because every
            // test shares this server data.
            var challenge = ChallengeServer.Data.events[0];
            var start = challenge.dateStart;
            challenge.dateStart = DateTime.Today.AddDays(10);
            try
            {
                var home = LogInOnIos("alice@podo.test", "walk1234");
                var day = DateTime.Today.AddDays(10);
                Assert.Contains($"phone: notification 20000 at {day:yyyy-MM-dd} 08:00 Hey Alice ! The walking challenge starts today!", home);
                Assert.Contains("The challenge starts on " + day.ToString("MMMM d, yyyy", new CultureInfo("en")), home);
                // The world average must stay hidden until the event starts.
                Assert.DoesNotContain("World average", home);
            }
            finally
            {
                challenge.dateStart = start;
            }
        }

        [Fact]
        public void StoredUserIdZeroLogsOutToLogin()
        {
            LogInOnIos("alice@podo.test", "walk1234");
            // The id is stored as a string.
            SetStored("UserID", "0");
            var screen = Start("iOS");
            Assert.Contains("phone: analytics event: User with id = 0 => USERNAME : Alice", screen);
            Assert.Contains("ALERT Oops: Please log in again. [Ok]", screen);
            Assert.StartsWith("== LoginPage", Run("ok"));
            var again = Run("type MailEntry alice@podo.test", "type PasswordEntry walk1234", "tap LOG IN");
            Assert.Contains("Average: ", again);
            Assert.DoesNotContain("ALERT", again);
        }
    }
}
