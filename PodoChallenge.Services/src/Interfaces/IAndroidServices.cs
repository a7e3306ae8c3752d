/*
 * Declares Android hooks for the version check, settings screens, time bounds in milliseconds, and
 * detecting and launching Google Fit.
 */
namespace PodoChallenge.Services.Interfaces
{
    public interface IAndroidServices
    {
        bool IsAndroidO();
        void OpenSettingsBattery();
        long GetStartTimeMillisecond();
        long GetEndTimeMillisecond();
        bool IsGoogleFitInstalled();
        void LaunchGoogleFit();
        void LaunchSettings();
    }
}
