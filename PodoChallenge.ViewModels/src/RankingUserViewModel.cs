/*
 * Builds the participant leaderboard. LoadRank fetches every participant, orders them by avgStep
 * from highest to lowest, and fills ListUserRank with one row per participant, numbered from 1. It
 * also copies the current participant's average and total and records their position in
 * RankingUser. RefreshUserRankMessage carries true before loading and false after, and the false
 * message is sent only if loading finishes without an exception.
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
    public class RankingUserViewModel : ViewModelBase
    {
        readonly IPodoService PodoService;
        public List<RankUserItemViewModel> ListUserRank { get; set; }

        public string RankingUser { get; set; }

        public Participant Participant { get; set; }

        public int AverageSteps { get; set; }
        public int TotalSteps { get; set; }

        public RankingUserViewModel(Participant participant)
        {
            PodoService = SimpleIoc.Default.GetInstance<IPodoService>();
            Participant = participant;

            ListUserRank = new List<RankUserItemViewModel>();
        }

        public async Task LoadRank()
        {
            Messenger.Default.Send(new RefreshUserRankMessage(true));
            ListUserRank.Clear();
            var list = await PodoService.GetAllParticipants();
            // First throws if the current participant is missing from the returned list, so
            // nothing after this line runs.
            var target = list.First(p => p.id == Participant.id);
            AverageSteps = target.avgStep;
            TotalSteps = target.sumStep;
            // OrderByDescending is stable, so participants with equal averages keep the service's
            // order. The same ordering is built again below, so RankingUser matches the rank on
            // the IsMyself row; e.g. index 2 gives "3".
            var index = list.OrderByDescending(p => p.avgStep).ToList().IndexOf(target);
            RankingUser = (index + 1).ToString();

            List<Participant> sortedList = list.OrderByDescending(p => p.avgStep).ToList();
            int rank = 1;
            foreach (Participant user in sortedList)
            {
                RankUserItemViewModel item = new RankUserItemViewModel(user.pseudo, user.siteName, rank.ToString(), user.avgStep.ToString(), user.id == Participant.id);
                ListUserRank.Add(item);
                rank++;
            }

            Messenger.Default.Send(new RefreshUserRankMessage(false));
        }
    }

    public class RefreshUserRankMessage
    {
        public bool IsLoading { get; set; }

        public RefreshUserRankMessage(bool isLoading)
        {
            IsLoading = isLoading;
        }
    }
}
