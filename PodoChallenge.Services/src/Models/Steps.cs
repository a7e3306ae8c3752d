using System;

namespace PodoChallenge.Models
{
    /// <summary>
    /// Dates are sent as midnight with Unspecified kind, so UTC serialization keeps the calendar
    /// day unshifted.
    /// </summary>
    public class Steps
    {
        public int numberStepInDay { get; set; }
        public int participantID { get; set; }
        public DateTime date { get; set; }
    }
}
