/*
 * One row of the participant ranking built by RankingUserViewModel. Name, site, rank and average
 * steps are ready-made strings, and IsMyself marks the signed-in participant's row.
 */
using PodoChallenge.Models;

namespace PodoChallenge.ViewModels.ItemViewModels
{
    public class RankUserItemViewModel
    {
        public string Name { get; set; }
        public string SiteName { get; set; }
        public string Rank { get; set; }
        public string AverageSteps { get; set; }
        public bool IsMyself { get; set; }

        public RankUserItemViewModel(string name, string siteName, string rank, string averageSteps, bool isMyself)
        {
            Name = name;
            SiteName = siteName;
            Rank = rank;
            AverageSteps = averageSteps;
            IsMyself = isMyself;
        }
    }
}
