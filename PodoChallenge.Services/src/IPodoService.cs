/*
 * Declares the backend operations the app relies on: reading countries, sites, teams, participants
 * and the current event; ranking sites and teams; registering and logging in participants; posting
 * step counts; and fetching a key, a creation check and an event average. Every member returns a
 * task.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PodoChallenge.Models;

namespace PodoChallenge.Services
{
    public interface IPodoService
    {

        Task<List<Country>> GetCountries();
        Task<Event> GetEvent();
        Task<List<Site>> GetSites(string countryID);
        Task<List<Team>> GetTeams(string siteID);

        Task<List<Team>> GetRankingTeams(string siteID);
        Task<List<Site>> GetRankingSites(string countryID);

        /// <summary>
        /// The event is part of the lookup because participants are fetched per event.
        /// </summary>
        Task<Participant> GetParticipant(string idParticipant, Event currentEvent);
        Task<List<Participant>> GetAllParticipants();
        Task<Team> GetTeam(string idTeam);
        Task<Site> GetSite(string idSite);

        Task<string> PostUser(Participant participant);
        Task<LoginResponseValue> LoginUser(Participant participant);

        Task<string> PostSteps(Steps steps);

        Task<string> GetPINCode();

        Task<bool> CheckCreation(string mail);

        Task<string> GetAverageEvent(string eventID);
    }
}
