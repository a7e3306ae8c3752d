namespace PodoChallenge.Services
{
    public static class Constants
    {
        public static string API_URL = "https://api.challenge.example/api/";

        public static string GET_KEY = "https://api.challenge.example/Key/";
        public static string GET_EVENT_AVERAGE = "https://api.challenge.example/Event/{0}";
        public static string CHECK_CREATION = "https://api.challenge.example/CheckCreation/";

        public static string GET_COUNTRIES = API_URL + "Countries";
        public static string GET_SITES = API_URL + "Sites";
        public static string GET_TEAMS = API_URL + "Teams";
        public static string PARTICIPANT = API_URL + "Participants";
        public static string GET_PARTICIPANT = PARTICIPANT + "/Login" + "/{0}" + "/{1}";
        public static string STEPS = API_URL + "Steps";
        public static string EVENT = API_URL + "Events";
    }
}
