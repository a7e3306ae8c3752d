using System;

namespace PodoChallenge.Models
{
    /// <summary>
    /// Only the first event the server returns is used as the current one.
    /// </summary>
    public class Event
    {
        public int id { get; set; }
        public DateTime dateStart { get; set; }
        public DateTime dateEnd { get; set; }
    }
}
