using System.Runtime.Serialization;
using PodoChallenge.Services;
using PodoDevice;
using PodoServer;

namespace PodoChallenge.Tests
{
    /// <summary>
    /// Every class in this collection shares one ServerFixture. Tests change static server data and
    /// Constants fields, so they must not run in parallel.
    /// </summary>
    [Collection("Server")]
    public abstract class PhoneTests : IDisposable
    {
        /// <summary>
        /// xUnit creates one instance per test, so each test gets its own temporary folder.
        /// </summary>
        readonly string folder = Directory.CreateTempSubdirectory("podo-phone").FullName;
        protected Phone Phone;

        protected string StepsFile => Path.Combine(folder, "steps.txt");

        /// <summary>
        /// Each line of the steps file is "daysAgo steps". Any running phone is disposed before a
        /// new one is started on the same folder.
        /// </summary>
        protected string Start(string platform = "Android", string steps = "0 4200\n1 9100\n2 6500")
        {
            Phone?.Dispose();
            File.WriteAllText(StepsFile, steps);
            Phone = new Phone(new PhoneOptions { Platform = platform, DataFolder = Path.Combine(folder, "data"), StepsFile = StepsFile });
            return Phone.Start();
        }

        // Changes what the app stored on the phone, as if time had passed since it last ran.
        protected void SetStored(string key, object value)
        {
            // The phone is disposed before its properties file is rewritten. The caller must Start
            // again for the app to read the new value.
            Phone.Dispose();
            var file = Path.Combine(folder, "data", "properties.xml");
            // The file holds a Dictionary<string, object>. A stored value must be of a type this
            // serializer can write, such as string or DateTime.
            var serializer = new DataContractSerializer(typeof(Dictionary<string, object>));
            Dictionary<string, object> properties;
            using (var stream = File.OpenRead(file))
            {
                properties = (Dictionary<string, object>)serializer.ReadObject(stream);
            }
            properties[key] = value;
            using (var stream = File.Create(file))
            {
                serializer.WriteObject(stream, properties);
            }
        }

        protected static ParticipantRow Participant(string mail) => ChallengeServer.Data.participants.Single(p => p.mail == mail);

        /// <summary>
        /// Returns -1 when there is no row for that day. Single throws when the mail is unknown or
        /// repeated.
        /// </summary>
        protected static int StepsOn(string mail, int daysAgo) =>
            ChallengeServer.Data.steps.SingleOrDefault(s => s.participantID == Participant(mail).id && s.date == DateTime.Today.AddDays(-daysAgo))?.numberStepInDay ?? -1;

        /// <summary>
        /// ToList runs every command in turn; only the screen after the last one is returned.
        /// </summary>
        protected string Run(params string[] commands) => commands.Select(Phone.Run).ToList().Last();

        /// <summary>
        /// Nothing listens on port 1, so connections fail as they would with no network.
        /// </summary>
        protected const string ClosedPort = "http://127.0.0.1:1/";

        // Runs a step while one of the app's addresses (a field of Constants) points elsewhere: at a
        // closed port as when the network is down, or at a missing route of the server.
        protected static T Rerouted<T>(string constant, string server, Func<T> step)
        {
            var field = typeof(Constants).GetField(constant);
            var address = (string)field.GetValue(null);
            // Only the server prefix is replaced, so the path stays the same. The finally puts the
            // address back even if the step throws.
            field.SetValue(null, address.Replace(Constants.SERVER_URL, server));
            try
            {
                return step();
            }
            finally
            {
                field.SetValue(null, address);
            }
        }

        protected static void SignInWithGoogle(string mail, string id)
        {
            Environment.SetEnvironmentVariable("PODO_GOOGLE_MAIL", mail);
            Environment.SetEnvironmentVariable("PODO_GOOGLE_ID", id);
        }

        protected string ToAccountCreation(string platform, string language = "English")
        {
            // Removing the stored data makes the next start behave as a fresh install.
            if (Directory.Exists(Path.Combine(folder, "data")))
            {
                Directory.Delete(Path.Combine(folder, "data"), true);
            }
            Start(platform);
            var screen = Run("type PinView 246810", "tap " + language);
            // On Android, CONTINUE only appears once Google Fit is installed and the app has been
            // resumed.
            return platform == "Android" ? Run("tap Install Google Fit", "resume", "tap CONTINUE") : screen;
        }

        protected string LogInOnIos(string mail, string password, string language = "English")
        {
            ToAccountCreation("iOS", language);
            var logIn = language == "English" ? "Log in" : "Se connecter";
            return Run("tap " + logIn, "type MailEntry " + mail, "type PasswordEntry " + password, "tap " + (language == "English" ? "LOG IN" : "CONNEXION"));
        }

        protected string SignUpOnIos(string name, string mail)
        {
            ToAccountCreation("iOS");
            return Run("type NameEntry " + name, "type MailEntry " + mail, "type PasswordEntry pass1234", "type ConfirmPasswordEntry pass1234", "tap NEXT", "tap France", "tap Lyon");
        }

        protected string LogInOnAndroid(string mail, string googleId)
        {
            ToAccountCreation("Android");
            SignInWithGoogle(mail, googleId);
            return Run("tap Log in", "tap Connect with Google");
        }

        public void Dispose()
        {
            // Environment variables are process-wide, so they are cleared for the tests that
            // follow.
            Environment.SetEnvironmentVariable("PODO_MANUFACTURER", null);
            Phone?.Dispose();
            Environment.SetEnvironmentVariable("PODO_GOOGLE_MAIL", null);
            Environment.SetEnvironmentVariable("PODO_GOOGLE_ID", null);
            Directory.Delete(folder, true);
        }
    }

}
