using System;

namespace PodoChallenge.Models
{
    /// <summary>
    /// Step is held as text and parsed with int.Parse where a number is needed. Day is the short
    /// weekday name.
    /// </summary>
    public class GraphData
    {
        public string Step { get; set; }
        public DateTime Date { get; set; }
        public string Day { get; set; }
    }
}
