namespace PodoChallenge.Models
{
    /// <summary>
    /// Id is a string, unlike the integer ids of the other models.
    /// </summary>
    public class User
    {
        public string Email { get; set; }
        public string Id { get; set; }
    }
}
