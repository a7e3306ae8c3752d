/*
 * Builds every endpoint address from one server base. The base comes from the PODO_SERVER_URL
 * environment variable, with a fixed fallback, and it must end in a slash because each path is
 * appended straight onto it.
 */
namespace PodoChallenge.Services
{
    public static class Constants
    {
        public static string SERVER_URL = System.Environment.GetEnvironmentVariable("PODO_SERVER_URL") ?? "https://api.challenge.example/";
        /// <summary>
        /// Static initializers run in textual order, so SERVER_URL must stay above every field
        /// built from it; otherwise those fields would start from an empty prefix.
        /// </summary>
        public static string API_URL = SERVER_URL + "api/";

        public static string GET_KEY = SERVER_URL + "Key/";
        public static string GET_EVENT_AVERAGE = SERVER_URL + "Event/{0}";
        public static string CHECK_CREATION = SERVER_URL + "CheckCreation/";

        public static string GET_COUNTRIES = API_URL + "Countries";
        public static string GET_SITES = API_URL + "Sites";
        public static string GET_TEAMS = API_URL + "Teams";
        public static string PARTICIPANT = API_URL + "Participants";
        /// <summary>
        /// The {0} and {1} placeholders are filled later by string.Format, with mail then password.
        /// </summary>
        public static string GET_PARTICIPANT = PARTICIPANT + "/Login" + "/{0}" + "/{1}";
        public static string STEPS = API_URL + "Steps";
        public static string EVENT = API_URL + "Events";
    }
}
