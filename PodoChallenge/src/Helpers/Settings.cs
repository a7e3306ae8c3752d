using System;
using Xamarin.Forms;

namespace PodoChallenge.Helpers
{
    /// <summary>
    /// Each value is kept in Application.Current.Properties under its property's name, so
    /// Application.Current must exist before any property is read or written.
    /// </summary>
    public static class Settings
    {
        static T Get<T>(string key, T fallback)
        {
            // A missing key or a value of another type gives the fallback. For example, a string
            // stored under IsSync reads as false.
            return Application.Current.Properties.TryGetValue(key, out var value) && value is T stored ? stored : fallback;
        }

        static void Set(string key, object value)
        {
            Application.Current.Properties[key] = value;
            // Saving is started but not awaited, so Set returns before the write reaches storage.
            // Reads see the new value at once because they use the in-memory dictionary.
            Application.Current.SavePropertiesAsync();
        }

        /// <summary>
        /// The key is nameof the property, so renaming a property changes its key and earlier
        /// stored values are no longer found.
        /// </summary>
        public static bool IsSync { get => Get(nameof(IsSync), false); set => Set(nameof(IsSync), value); }
        public static bool IsAndroid { get => Get(nameof(IsAndroid), false); set => Set(nameof(IsAndroid), value); }
        public static string Language { get => Get(nameof(Language), string.Empty); set => Set(nameof(Language), value); }
        public static string Username { get => Get(nameof(Username), string.Empty); set => Set(nameof(Username), value); }
        public static string UserID { get => Get(nameof(UserID), string.Empty); set => Set(nameof(UserID), value); }
        public static string TeamID { get => Get(nameof(TeamID), string.Empty); set => Set(nameof(TeamID), value); }
        public static string TeamName { get => Get(nameof(TeamName), string.Empty); set => Set(nameof(TeamName), value); }
        public static string SiteID { get => Get(nameof(SiteID), string.Empty); set => Set(nameof(SiteID), value); }
        public static string SiteName { get => Get(nameof(SiteName), string.Empty); set => Set(nameof(SiteName), value); }
        public static string CountryID { get => Get(nameof(CountryID), string.Empty); set => Set(nameof(CountryID), value); }
        public static string CountryName { get => Get(nameof(CountryName), string.Empty); set => Set(nameof(CountryName), value); }
        public static string AccessToken { get => Get(nameof(AccessToken), string.Empty); set => Set(nameof(AccessToken), value); }
        public static string RefreshToken { get => Get(nameof(RefreshToken), string.Empty); set => Set(nameof(RefreshToken), value); }
        public static string LogText { get => Get(nameof(LogText), string.Empty); set => Set(nameof(LogText), value); }
        /// <summary>
        /// MinValue stands for never set. OnAppearing and SendUserStep compare against this value.
        /// </summary>
        public static DateTime SyncDate { get => Get(nameof(SyncDate), DateTime.MinValue); set => Set(nameof(SyncDate), value); }
        public static DateTime EventStartDate { get => Get(nameof(EventStartDate), DateTime.MinValue); set => Set(nameof(EventStartDate), value); }
        public static DateTime EventEndDate { get => Get(nameof(EventEndDate), DateTime.MinValue); set => Set(nameof(EventEndDate), value); }
    }
}
