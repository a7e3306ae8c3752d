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

        protected string Run(params string[] commands) => string.Concat(commands.Select(Phone.Run));

        public void Dispose()
        {
            Phone?.Dispose();
            Environment.SetEnvironmentVariable("PODO_GOOGLE_MAIL", null);
            Environment.SetEnvironmentVariable("PODO_GOOGLE_ID", null);
            Directory.Delete(folder, true);
        }
    }

    public class StartTests : PhoneTests
    {
        [Fact]
        public void FreshPhoneReachesThePinPage()
        {
            var screen = Start();
            Assert.StartsWith("== PinCodeView", screen);
            Assert.Contains("[PinView: ]", screen);
        }
    }
}
