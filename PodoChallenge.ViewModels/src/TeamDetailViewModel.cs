/*
 * Loads the detail page of the team identified by TeamID. GetTeamData fetches the team, formats
 * its ranks and step totals in French or English according to IsFrench, and fills Participants
 * with one row per member, sorted by average steps. A null team leaves the text properties as they
 * were and Participants empty. RefreshDetailPageMessage carries true before the load and false
 * after it.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using PodoChallenge.Models;
using PodoChallenge.Services;
using PodoChallenge.ViewModels.ItemViewModels;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Messaging;

namespace PodoChallenge.ViewModels
{
    public class TeamDetailViewModel : ViewModelBase
    {
        readonly IPodoService PodoService;
        public string TeamID { get; set; }
        public string TeamName { get; set; }
        public string AvgRank { get; set; }
        public string SumRank { get; set; }
        public string AvgSteps { get; set; }
        public string SumSteps { get; set; }
        public bool IsFrench { get; set; }

        public List<ParticipantItemViewModel> Participants;
        public TeamDetailViewModel()
        {
            PodoService = SimpleIoc.Default.GetInstance<IPodoService>();
            Participants = new List<ParticipantItemViewModel>();
        }

        public async Task GetTeamData()
        {
            Messenger.Default.Send(new RefreshDetailPageMessage(true));
            // Emptied before the fetch, so a null team, or an exception during the fetch, leaves
            // no rows from the previous load.
            Participants.Clear();
            Team teamData = await PodoService.GetTeam(TeamID);
            if (teamData != null)
            {
                TeamName = teamData.name;

                if (IsFrench)
                {
                    // French ranks use "er" only for 1 and "ème" otherwise, padded with spaces;
                    // e.g. 1 gives " 1er " and 4 gives " 4ème ".
                    AvgRank = (teamData.rankByAVG == 1) ? " " + teamData.rankByAVG.ToString() + "er " : " " + teamData.rankByAVG.ToString() + "ème ";
                    SumRank = (teamData.rankBySUM == 1) ? " " + teamData.rankBySUM.ToString() + "er " : " " + teamData.rankBySUM.ToString() + "ème ";
                    AvgSteps = teamData.avgStep.ToString() + " pas";
                    SumSteps = teamData.sumStep.ToString() + " pas";
                }
                else
                {
                    // English ranks take their suffix from EnglishSuffix; e.g. 22 gives " 22nd ".
                    AvgRank = " " + teamData.rankByAVG.ToString() + EnglishSuffix(teamData.rankByAVG) + " ";
                    SumRank = " " + teamData.rankBySUM.ToString() + EnglishSuffix(teamData.rankBySUM) + " ";
                    AvgSteps = teamData.avgStep.ToString() + " steps";
                    SumSteps = teamData.sumStep.ToString() + " steps";

                }

                List<ParticipantItemViewModel> temp = new List<ParticipantItemViewModel>();
                foreach (Participant participant in teamData.participants)
                {
                    ParticipantItemViewModel item = new ParticipantItemViewModel(participant.pseudo, participant.avgStep.ToString(), participant.sumStep.ToString(), IsFrench);
                    temp.Add(item);
                }

                // Sorts by parsing AvgStepValue back to an int, highest first. The sort is stable,
                // so equal averages keep the team's member order, yet they still receive
                // consecutive, distinct ranks.
                List<ParticipantItemViewModel> sortedTemp = temp.OrderByDescending(p => int.Parse(p.AvgStepValue)).ToList();
                int rank = 1;
                foreach (ParticipantItemViewModel person in sortedTemp)
                {
                    person.Rank = rank;
                    Participants.Add(person);
                    rank++;
                }
            }

            Messenger.Default.Send(new RefreshDetailPageMessage(false));
        }

        // 1st, 2nd, 3rd, 4th ... 11th, 12th, 13th ... 21st, 22nd.
        static string EnglishSuffix(int rank)
        {
            // The tens digit of the last two digits is 1 for 10 through 19; e.g. for 112, 112 %
            // 100 = 12 and 12 / 10 = 1, which gives "th" rather than "nd".
            if (rank % 100 / 10 == 1)
            {
                return "th";
            }
            // Otherwise the last digit decides: 1 gives st, 2 gives nd, 3 gives rd, and any other
            // digit gives th; e.g. 23 gives "rd" and 40 gives "th".
            return rank % 10 == 1 ? "st" : rank % 10 == 2 ? "nd" : rank % 10 == 3 ? "rd" : "th";
        }
    }

    /// <summary>
    /// Sent by GetTeamData, with IsLoading true before the team fetch and false after the rows are
    /// filled.
    /// </summary>
    public class RefreshDetailPageMessage
    {
        public bool IsLoading { get; set; }

        public RefreshDetailPageMessage(bool isLoading)
        {
            IsLoading = isLoading;
        }

    }
}
