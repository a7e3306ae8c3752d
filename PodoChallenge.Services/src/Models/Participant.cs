using System.Collections.Generic;

namespace PodoChallenge.Models
{
    /// <summary>
    /// Serialized as is by PostUser, so these property names are the JSON keys that are sent.
    /// TeamDetailViewModel ranks participants by avgStep.
    /// </summary>
    public class Participant
    {
        public int id { get; set; }
        public bool actif { get; set; }
        public string mail { get; set; }
        public string pseudo { get; set; }
        public string pwd { get; set; }
        public int teamID { get; set; }
        public string siteName { get; set; }
        public int avgStep { get; set; }
        public int sumStep { get; set; }
        public List<Steps> stepsDTOs { get; set; }
    }
}
