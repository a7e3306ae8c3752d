using PodoDevice;

namespace PodoChallenge.Tests
{
    [Collection("Server")]
    public abstract class PhoneTests : IDisposable
    {
        readonly string folder = Directory.CreateTempSubdirectory("podo-phone").FullName;
        protected Phone Phone;

        protected string Start(string platform = "Android", string steps = "0 4200\n1 9100\n2 6500")
        {
            Phone?.Dispose();
            File.WriteAllText(Path.Combine(folder, "steps.txt"), steps);
            Phone = new Phone(new PhoneOptions { Platform = platform, DataFolder = Path.Combine(folder, "data"), StepsFile = Path.Combine(folder, "steps.txt") });
            return Phone.Start();
        }

        protected string Run(params string[] commands) => commands.Select(Phone.Run).ToList().Last();

        protected static void SignInWithGoogle(string mail, string id)
        {
            Environment.SetEnvironmentVariable("PODO_GOOGLE_MAIL", mail);
            Environment.SetEnvironmentVariable("PODO_GOOGLE_ID", id);
        }

        protected string ToAccountCreation(string platform, string language = "English")
        {
            if (Directory.Exists(Path.Combine(folder, "data")))
            {
                Directory.Delete(Path.Combine(folder, "data"), true);
            }
            Start(platform);
            var screen = Run("type PinView 246810", "tap " + language);
            return platform == "Android" ? Run("tap Install Google Fit", "resume", "tap CONTINUE") : screen;
        }

        protected string LogInOnIos(string mail, string password, string language = "English")
        {
            ToAccountCreation("iOS", language);
            var logIn = language == "English" ? "Log in" : "Se connecter";
            return Run("tap " + logIn, "type MailEntry " + mail, "type PasswordEntry " + password, "tap " + (language == "English" ? "LOG IN" : "CONNEXION"));
        }

        public void Dispose()
        {
            Phone?.Dispose();
            Environment.SetEnvironmentVariable("PODO_GOOGLE_MAIL", null);
            Environment.SetEnvironmentVariable("PODO_GOOGLE_ID", null);
            Directory.Delete(folder, true);
        }
    }

}
