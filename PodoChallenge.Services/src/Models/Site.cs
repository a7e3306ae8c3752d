namespace PodoChallenge.Models
{
    /// <summary>
    /// GetRankingSites orders sites by avgStep, highest first. countryID is matched as text in
    /// GetSites.
    /// </summary>
    public class Site
    {
        public int id { get; set; }
        public string name { get; set; }
        public int countryID { get; set; }
        public string countryName { get; set; }
        public int avgStep { get; set; }
    }
}
