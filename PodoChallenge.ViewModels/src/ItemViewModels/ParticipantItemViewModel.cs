/*
 * Display row for one team member. AvgStepValue keeps the raw average string, which
 * TeamDetailViewModel parses to sort the rows. AvgStep prefixes that string with "Moy : " or "Avg
 * : " according to language, and SumStep always uses "Tot : ". Rank is assigned after sorting.
 */
namespace PodoChallenge.ViewModels.ItemViewModels
{
    public class ParticipantItemViewModel
    {
        public string Name { get; set; }
        public string AvgStep { get; set; }
        public string SumStep { get; set; }
        public int Rank { get; set; }

        public string AvgStepValue { get; set; }

        public ParticipantItemViewModel(string name, string avgstep, string sumstep, bool isFrench)
        {
            Name = name;
            AvgStepValue = avgstep;

            if (isFrench)
            {
                AvgStep = "Moy : " + avgstep;
            }
            else
            {
                AvgStep = "Avg : " + avgstep;
            }

            SumStep = "Tot : " + sumstep;
        }
    }
}
