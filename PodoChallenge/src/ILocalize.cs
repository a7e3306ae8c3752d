using System.Globalization;
using System.Threading;

namespace PodoChallenge
{
    public interface ILocalize
    {
        void SetLocale(string language);
    }

    public class Localize : ILocalize
    {
        public void SetLocale(string language)
        {
            var culture = new CultureInfo(language);
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;
            // Setting the default thread cultures as well covers threads started later, not only
            // the current one.
            CultureInfo.DefaultThreadCurrentCulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;
        }
    }
}
