/*
 * Sends GET requests through one HttpClient that its methods share and turns the replies into
 * typed values. Each method creates the client on first use, builds a Uri, sends the GET and reads
 * the body only when the status is a success. On failure each method returns a default instead of
 * throwing: an empty list, default(T), an empty string, false, or a login value with no
 * participant. GetResponseAsync is the only method that looks at specific failure codes.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using PodoChallenge.Models;

namespace PodoChallenge.Services
{
    public class HttpService
    {
        /// <summary>
        /// Shared by every method and created lazily by whichever method runs first.
        /// </summary>
        HttpClient Client;
        public async Task<List<T>> GetDataAsync<T>(string url, string id = null)
        {
            if (Client == null)
            {
                Client = new HttpClient();
            }

            var data = new List<T>();
            // The id fills a {0} placeholder; a url without one ignores it, and a null id formats
            // as empty. For example, GET_EVENT_AVERAGE with "7" gives ".../Event/7".
            var uri = new Uri(string.Format(url, id));
            var response = await Client.GetAsync(uri);
            if (response.IsSuccessStatusCode)
            {
                var result = await response.Content.ReadAsStringAsync();
                data = JsonConvert.DeserializeObject<List<T>>(result);
            }
            return data;
        }

        public async Task<T> GetSingleDataAsync<T>(string url, string id = null)
        {
            T data = default(T);

            if (Client == null)
            {
                Client = new HttpClient();
            }

            var uri = new Uri(string.Format(url, id));

            var response = await Client.GetAsync(uri);

            if (response.IsSuccessStatusCode)
            {
                var result = await response.Content.ReadAsStringAsync();
                data = JsonConvert.DeserializeObject<T>(result);
            }
            return data;
        }

        public async Task<string> GetStringAsync(string url, string id = null)
        {
            var data = "";
            if (Client == null)
            {
                Client = new HttpClient();
            }

            var uri = new Uri(string.Format(url, id));
            var response = await Client.GetAsync(uri);

            if (response.IsSuccessStatusCode)
            {
                data = await response.Content.ReadAsStringAsync();
            }
            return data;
        }

        public async Task<bool> GetBooleanAsync(string url, string id = null)
        {
            if (Client == null)
            {
                Client = new HttpClient();
            }

            var uri = new Uri(string.Format(url, id));
            var response = await Client.GetAsync(uri);

            if (response.IsSuccessStatusCode)
            {
                // The raw body must be exactly "true"; "True" or a quoted "\"true\"" yields false.
                return await response.Content.ReadAsStringAsync() == "true";
            }

            return false;
        }

        public async Task<LoginResponseValue> GetResponseAsync(string url)
        {
            var response = new LoginResponseValue();
            if (Client == null)
            {
                Client = new HttpClient();
            }

            // The url is used as given, with no placeholder formatting.
            var uri = new Uri(url);
            var resp = await Client.GetAsync(uri);

            if (resp.IsSuccessStatusCode)
            {
                response.LoginResponse = Models.LoginResponse.OK;
                var result = await resp.Content.ReadAsStringAsync();
                response.Participant = JsonConvert.DeserializeObject<Participant>(result);
            }
            else if (resp.StatusCode == HttpStatusCode.NotFound)
            {
                // A 404 means the mail was not found.
                response.LoginResponse = Models.LoginResponse.MAIL_ERR;
            }
            else if (resp.StatusCode == HttpStatusCode.Unauthorized)
            {
                // A 401 means the password was rejected; any other failure leaves LoginResponse at
                // its default and Participant unset.
                response.LoginResponse = Models.LoginResponse.PASSWORD_ERR;
            }
            return response;
        }
    }
}
