using System.Collections.Generic;

namespace PodoChallenge.Models
{
    /// <summary>
    /// Ranks are 1-based positions. TeamDetailViewModel adds a French or English ordinal suffix to
    /// them.
    /// </summary>
    public class Team
    {
        public int id { get; set; }
        public string name { get; set; }
        public int siteID { get; set; }
        public int avgStep { get; set; }
        public int sumStep { get; set; }
        public int rankByAVG { get; set; }
        public int rankBySUM { get; set; }
        public List<Participant> participants { get; set; }
    }
}
