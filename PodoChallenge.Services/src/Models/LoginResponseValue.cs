namespace PodoChallenge.Models
{
    /// <summary>
    /// OK is the enum's default, so a new LoginResponseValue reads as OK until it is set.
    /// </summary>
    public enum LoginResponse
    {
        OK,
        MAIL_ERR,
        PASSWORD_ERR
    }

    public class LoginResponseValue
    {
        public LoginResponse LoginResponse { get; set; }
        public Participant Participant { get; set; }
    }
}
