/*
 * Exposes Android-specific device services to the view. Each method forwards to the
 * IAndroidServices instance resolved from SimpleIoc.Default in the constructor: it returns the
 * Android O check, opens the battery settings, and passes through the start and end times in
 * milliseconds.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using PodoChallenge.Services.Interfaces;

namespace PodoChallenge.ViewModels
{
    public class AndroidSettingsViewModel : ViewModelBase
    {
        IAndroidServices androidServices;
        public AndroidSettingsViewModel()
        {
            androidServices = SimpleIoc.Default.GetInstance<IAndroidServices>();
        }

        public bool IsAndroidO()
        {
            return androidServices.IsAndroidO();
        }

        public void OpenSettings()
        {
            androidServices.OpenSettingsBattery();
        }

        public long GetStartMillis()
        {
            return androidServices.GetStartTimeMillisecond();
        }

        public long GetEndMillis()
        {
            return androidServices.GetEndTimeMillisecond();
        }
    }
}
