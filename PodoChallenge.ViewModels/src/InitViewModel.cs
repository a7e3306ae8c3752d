/*
 * Backs sign-up and login. It loads country, site and team choices through IPodoService, checks
 * whether a mail is already registered, and builds a Participant from the entered fields to create
 * or log in a user. The lists cascade, because GetSiteList reads CountryID and GetTeamList reads
 * SiteID, so each ID must be set from the previous choice before the next call. The password is
 * sent only as ICryptoService.SHA512StringHash output.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using PodoChallenge.Models;
using PodoChallenge.Services;
using System.Threading.Tasks;
using System.Collections.Generic;
using System;
using PodoChallenge.Services.Interfaces;

namespace PodoChallenge.ViewModels
{
    public class InitViewModel : ViewModelBase
    {
        readonly IPodoService PodoService;
        readonly ICryptoService cryptoService;

        public string Username { get; set; }
        public string UserMail { get; set; }
        public string Password { get; set; }
        public string CountryID { get; set; }
        public string SiteID { get; set; }

        public string SiteName { get; set; }

        public string TeamID { get; set; }

        Participant Participant { get; set; }
        public bool IsFromBug { get; set; } = false;

        public InitViewModel()
        {
            PodoService = SimpleIoc.Default.GetInstance<IPodoService>();
            cryptoService = SimpleIoc.Default.GetInstance<ICryptoService>();
        }

        public async Task<List<Country>> GetCountryList()
        {
            return await PodoService.GetCountries();
        }

        public async Task<List<Site>> GetSiteList()
        {
            return await PodoService.GetSites(CountryID);
        }


        public async Task<List<Team>> GetTeamList()
        {
            return await PodoService.GetTeams(SiteID);
        }

        public async Task<bool> CheckUser()
        {
            return await PodoService.CheckCreation(UserMail);
        }

        /// <summary>
        /// TeamID must parse as an integer, or int.Parse throws before any request is made. The
        /// private Participant is replaced on every create or login call.
        /// </summary>
        public async Task<string> CreateUser()
        {
            var passwordHash = cryptoService.SHA512StringHash(Password);
            Participant = new Participant
            {
                actif = true,
                mail = UserMail,
                pseudo = Username,
                pwd = passwordHash,
                teamID = int.Parse(TeamID)
            };
            return await PodoService.PostUser(Participant);
        }

        /// <summary>
        /// Login sends only the mail and the password hash; pseudo and teamID stay at their default
        /// values.
        /// </summary>
        public async Task<LoginResponseValue> LoginUser()
        {
            var passwordHash = cryptoService.SHA512StringHash(Password);
            Participant = new Participant
            {
                actif = true,
                mail = UserMail,
                pwd = passwordHash
            };
            return await PodoService.LoginUser(Participant);
        }
    }
}
