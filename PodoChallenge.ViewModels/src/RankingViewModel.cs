/*
 * Loads the site ranking for CountryID into ListAvgRanking. Sites are ordered by name, the site
 * whose id matches SiteID is placed at the top, and the rest follow in name order, so the list is
 * not ordered by step count. Each row gets rank "0" and the site's avgStep as its steps value.
 * RefreshTeamRankingMessage brackets the load with true and then false, and IsSync becomes true
 * once the list is filled.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using PodoChallenge.Models;
using PodoChallenge.Services;
using PodoChallenge.ViewModels.ItemViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Messaging;

namespace PodoChallenge.ViewModels
{
    public class RankingViewModel : ViewModelBase
    {
        readonly IPodoService PodoService;
        public string ParticipantID { get; set; }

        public string SiteID { get; set; }

        public string CountryID { get; set; }

        public ObservableCollection<TeamRankingItemViewModel> ListAvgRanking { get; set; }

        public bool IsSync { get; set; }

        public RankingViewModel()
        {
            PodoService = SimpleIoc.Default.GetInstance<IPodoService>();
            ListAvgRanking = new ObservableCollection<TeamRankingItemViewModel>();
            IsSync = false;
        }

        public async Task GetTeamRanking()
        {
            Messenger.Default.Send(new RefreshTeamRankingMessage(true));
            // Cleared before the fetch, so bound views see an empty collection while the request
            // runs. As an ObservableCollection, it raises a change notification for each Clear,
            // Insert and Add.
            ListAvgRanking.Clear();
            List<Site> siteList = await PodoService.GetRankingSites(CountryID);
            foreach (Site site in siteList.OrderBy(t => t.name).ToList())
            {
                if (SiteID == site.id.ToString())
                {
                    TeamRankingItemViewModel item = new TeamRankingItemViewModel(site.id.ToString(), site.name, "0", site.avgStep.ToString(), site.countryName, isMyTeam: true);
                    ListAvgRanking.Insert(0, item);
                }
                else
                {
                    TeamRankingItemViewModel item = new TeamRankingItemViewModel(site.id.ToString(), site.name, "0", site.avgStep.ToString(), site.countryName, isMyTeam: false);
                    ListAvgRanking.Add(item);
                }
            }

            IsSync = true;

            Messenger.Default.Send(new RefreshTeamRankingMessage(false));

        }
    }

    public class RefreshTeamRankingMessage
    {
        public bool IsLoading { get; set; }

        public RefreshTeamRankingMessage(bool isLoading)
        {
            IsLoading = isLoading;
        }
    }
}
