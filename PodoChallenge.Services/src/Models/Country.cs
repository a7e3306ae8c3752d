namespace PodoChallenge.Models
{
    /// <summary>
    /// Filled by Newtonsoft from the Countries endpoint. The id is turned into text for the list
    /// rows.
    /// </summary>
    public class Country
    {
        public int id { get; set; }
        public string name { get; set; }
    }
}
