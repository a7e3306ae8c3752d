/*
 * One row of the site ranking built by RankingViewModel. The constructor sets only the id, name,
 * rank, steps, country and IsMyTeam; TotalSteps, AverageSteps, IsTopRank, IsFirst, IsSecond and
 * IsThird keep their default values unless assigned after construction. RankingViewModel passes
 * the site's average step count as steps and "0" as rank.
 */
using PodoChallenge.Models;

namespace PodoChallenge.ViewModels.ItemViewModels
{
    public class TeamRankingItemViewModel
    {
        public string TeamId { get; set; }
        public string Name { get; set; }
        public string Rank { get; set; }
        public string TotalSteps { get; set; }
        public string AverageSteps { get; set; }
        public bool IsMyTeam { get; set; }
        public string CountryName { get; set; }
        public bool IsTopRank { get; set; }
        public bool IsFirst { get; set; }
        public bool IsSecond { get; set; }
        public bool IsThird { get; set; }
        public string Steps { get; set; }

        public TeamRankingItemViewModel(string teamId, string name, string rank, string steps, string countryName, bool isMyTeam)
        {
            CountryName = countryName;
            TeamId = teamId;
            Name = name;
            Rank = rank;
            IsMyTeam = isMyTeam;
            Steps = steps;
        }
    }
}
