using Newtonsoft.Json.Linq;
using PodoServer;

namespace PodoChallenge.Tests
{
    public class RankingTests : PhoneTests
    {
        /// <summary>
        /// Ranking rows are the screen lines that start with "- ".
        /// </summary>
        static List<string> Rows(string screen) => screen.Split('\n').Where(l => l.StartsWith("- ")).ToList();

        [Fact]
        public void TeamRankingPutsMySiteFirstThenTheSitesByName()
        {
            LogInOnIos("chloe@podo.test", "chloe5678");
            // The site is added after login, so the list fetched when the team page opens includes
            // it.
            ChallengeServer.Data.sites.Add(new SiteRow(91, "Yvoire", 1));
            var offline = Rerouted(nameof(Services.Constants.GET_SITES), ClosedPort, () => Run("tap TeamContainerView"));
            Assert.Contains("ALERT Error: An internet connection is needed. [Retry/Cancel]", offline);
            var rows = Rows(Run("ok"));
            // The user's own site comes first and is marked with "*".
            Assert.Matches(@"^- Annecy \| France \| \d+ \*$", rows[0]);
            var others = rows.Skip(1).Select(r => r.Split(" | ")[0]).ToList();
            Assert.Equal(others.OrderBy(n => n), others);
            Assert.Contains("- Lyon", others);
            Assert.DoesNotContain("- Bruxelles", others);
            Assert.StartsWith("== TeamDetailPage", Run("tap Lyon"));
            // Yvoire has no team in the data; opening it must not crash the app.
            Assert.DoesNotContain("crashed", Run("back", "tap Yvoire"));
        }

        [Fact]
        public void TeamDetailShowsRanksWithOrdinalsAndMembersByAverage()
        {
            ChallengeServer.Data.sites.Add(new SiteRow(90, "Zermatt", 1));
            ChallengeServer.Data.teams.Add(new TeamRow(90, "Team Zermatt", 90));
            ChallengeServer.Data.participants.Add(new ParticipantRow { id = 90, pseudo = "Low", mail = "low@podo.test", teamID = 90 });
            ChallengeServer.Data.participants.Add(new ParticipantRow { id = 91, pseudo = "Top", mail = "top@podo.test", teamID = 90 });
            ChallengeServer.Data.steps.Add(new StepRow { participantID = 90, date = DateTime.Today.AddDays(-1), numberStepInDay = 1000 });
            ChallengeServer.Data.steps.Add(new StepRow { participantID = 90, date = DateTime.Today.AddDays(-2), numberStepInDay = 3000 });
            ChallengeServer.Data.steps.Add(new StepRow { participantID = 91, date = DateTime.Today.AddDays(-1), numberStepInDay = 30000 });

            LogInOnIos("alice@podo.test", "walk1234", "Français");
            var detail = Run("tap TeamContainerView", "tap Zermatt");
            var team = JObject.Parse(new HttpClient().GetStringAsync(Environment.GetEnvironmentVariable("PODO_SERVER_URL") + "api/Teams/90").Result);
            // French ordinals: "1er", otherwise for example "2ème". The rank is taken from the
            // server so the test does not depend on other teams.
            string Ordinal(string rank) => $" {team[rank]}{((int)team[rank] == 1 ? "er" : "ème")} ";
            // The team average is the mean of the member averages, (30000 + 2000) / 2 = 16000. The
            // total is 30000 + 1000 + 3000 = 34000.
            Assert.Contains($"Team Zermatt\nMoyenne :\n16000 pas\n{Ordinal("rankByAVG")}\nTotal :\n34000 pas\n{Ordinal("rankBySUM")}\n", detail);
            // Low averages over its two days: (1000 + 3000) / 2 = 2000. Members are listed by
            // average, highest first.
            Assert.Contains("- 1 | Top | Moy : 30000 | Tot : 30000\n- 2 | Low | Moy : 2000 | Tot : 4000\n", detail);
        }

        [Fact]
        public void UserRankingMarksMeAndTellsMyPlace()
        {
            SignUpOnIos("Noa", "noa@podo.test");
            var offline = Rerouted(nameof(Services.Constants.PARTICIPANT), ClosedPort, () => Run("tap GraphContainerView"));
            Assert.Contains("ALERT Error: An internet connection is needed. [Retry/Cancel]", offline);
            var ranking = Run("ok");
            var mine = Rows(ranking).Single(r => r.EndsWith(" *"));
            // Substring(2) drops the leading "- " and leaves the place number.
            var place = mine.Split(" | ")[0].Substring(2);
            Assert.Equal($"- {place} | Noa | Lyon | 4200 *", mine);
            // Only place 1 is expected to read "st"; every other place uses "th".
            Assert.StartsWith($"== RankingPage\nYou are {place}{(place == "1" ? "st" : "th")}\n", ranking);
            Assert.Contains("Avg: 4200\nTotal: 4200\n", ranking);
            // The fourth column is the average; the own row ends with " *".
            var averages = Rows(ranking).Select(r => int.Parse(r.Split(" | ")[3].TrimEnd(' ', '*'))).ToList();
            Assert.Equal(averages.OrderByDescending(a => a), averages);
        }
    }
}
