/*
 * Implements the backend operations by building a URL from Constants and passing it to a private
 * HttpService, so all reads share that service's one client. The two POST methods create their own
 * HttpClient instead. GetSites and GetTeams download the full list and filter it locally, and
 * GetRankingSites sorts the result of GetSites. Failures surface differently: reads return
 * defaults, PostUser returns null and PostSteps throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using PodoChallenge.Models;

namespace PodoChallenge.Services
{
    public class PodoService : IPodoService
    {
        HttpService HttpService;

        public PodoService()
        {
            HttpService = new HttpService();
        }

        public async Task<bool> CheckCreation(string mail)
        {
            return await HttpService.GetBooleanAsync(Constants.CHECK_CREATION+ Uri.EscapeDataString(mail), null);
        }

        public async Task<List<Participant>> GetAllParticipants()
        {
           return await HttpService.GetDataAsync<Participant>(Constants.PARTICIPANT);
        }

        public async Task<string> GetAverageEvent(string eventID)
        {
            // The eventID fills the {0} of GET_EVENT_AVERAGE, so "5" requests ".../Event/5".
            return await HttpService.GetStringAsync(Constants.GET_EVENT_AVERAGE, eventID);
        }

        public async Task<List<Country>> GetCountries()
        {
            return await HttpService.GetDataAsync<Country>(Constants.GET_COUNTRIES);
        }

        public async Task<Event> GetEvent()
        {
            var events = await HttpService.GetDataAsync<Event>(Constants.EVENT);
            // Only the first event is used; an empty list, which is also what a failed request
            // yields, gives null.
            return events.FirstOrDefault();
        }

        public async Task<Participant> GetParticipant(string idParticipant, Event currentEvent)
        {
           // currentEvent must not be null, because its id forms the last path segment.
           return await HttpService.GetSingleDataAsync<Participant>(Constants.PARTICIPANT + "/" + idParticipant + "/" + currentEvent.id);
        }

        public async Task<string> GetPINCode()
        {
            return await HttpService.GetStringAsync(Constants.GET_KEY);
        }

        public async Task<List<Site>> GetRankingSites(string countryID)
        {
            // Sorts the filtered sites by avgStep from highest to lowest, so 120, 300 and 90
            // become 300, 120, 90. The sort is stable, so ties keep the server's order.
            return (await GetSites(countryID)).OrderByDescending(s => s.avgStep).ToList();
        }

        public async Task<List<Team>> GetRankingTeams(string siteID)
        {
            // The order comes from the server; unlike GetRankingSites, no local sort is applied.
            return await HttpService.GetDataAsync<Team>(Constants.GET_SITES + "/" + siteID + "/RankingTeams");
        }

        public async Task<Site> GetSite(string idSite)
        {
            return await HttpService.GetSingleDataAsync<Site>(Constants.GET_SITES + "/"+idSite);
        }

        public async Task<List<Site>> GetSites(string countryID)
        {
            var allsites = await HttpService.GetDataAsync<Site>(Constants.GET_SITES);
            // Matches on the string form of countryID, so a countryID of 3 matches "3" but not
            // "03".
            return allsites.Where(s => (s.countryID.ToString() == countryID)).ToList();
        }

        public async Task<Team> GetTeam(string idTeam)
        {
            return await HttpService.GetSingleDataAsync<Team>(Constants.GET_TEAMS + "/" + idTeam);
        }

        public async Task<List<Team>> GetTeams(string siteID)
        {
            var listTeam = new List<Team>();
            var teams = await HttpService.GetDataAsync<Team>(Constants.GET_TEAMS);

            // Guards against a body of "null" deserializing to a null list, so the caller always
            // receives a list.
            if (teams != null)
            {
                listTeam.AddRange(teams.Where(s => (s.siteID.ToString() == siteID)).ToList());
            }
            return listTeam;
        }

        public async Task<LoginResponseValue> LoginUser(Participant participant)
        {
            // The escaped mail and password fill {0} and {1}, giving
            // ".../Participants/Login/{mail}/{pwd}".
            return await HttpService.GetResponseAsync(string.Format(Constants.GET_PARTICIPANT, Uri.EscapeDataString(participant.mail),Uri.EscapeDataString(participant.pwd)));
        }

        public async Task<string> PostSteps(Steps steps)
        {
            try
            {
                // Dates are written as UTC so the server receives a consistent time zone.
                var json = JsonConvert.SerializeObject(steps, new JsonSerializerSettings { DateTimeZoneHandling = DateTimeZoneHandling.Utc });
                var client = new System.Net.Http.HttpClient();
                var content = new System.Net.Http.StringContent(json, System.Text.Encoding.UTF8, "application/json");
                var result = await client.PostAsync(Constants.STEPS, content);
                // A non-success status throws here, and the catch passes the exception on to the
                // caller.
                result.EnsureSuccessStatusCode();
                var response = JsonConvert.DeserializeObject<Steps>(result.Content.ReadAsStringAsync().Result);
                // An empty string signals success; failures reach the caller only as exceptions.
                return String.Empty;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public async Task<string> PostUser(Participant participant)
        {
            try
            {
                var json = JsonConvert.SerializeObject(participant);
                var client = new System.Net.Http.HttpClient();
                var content = new System.Net.Http.StringContent(json, System.Text.Encoding.UTF8, "application/json");
                var result = await client.PostAsync(Constants.PARTICIPANT, content);
                // A rejected registration returns null rather than throwing, so callers must treat
                // null as failure.
                if (!result.IsSuccessStatusCode)
                {
                    return null;
                }
                var response = JsonConvert.DeserializeObject<Participant>(result.Content.ReadAsStringAsync().Result);

                if (response != null)
                {
                    // Returns the id the server assigned to the new participant, taken from its
                    // reply.
                    return response.id.ToString();
                }
                return null;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
    }
}
