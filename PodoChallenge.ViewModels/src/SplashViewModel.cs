/*
 * Prepares the splash screen. The constructor registers PodoService for IPodoService and resolves
 * it, and GetHashPIN waits 400 ms before fetching the PIN hash string from the service.
 */
using System;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using PodoChallenge.Services;
using System.Threading.Tasks;

namespace PodoChallenge.ViewModels
{
    public class SplashViewModel : ViewModelBase
    {
        readonly IPodoService PodoService;
        public SplashViewModel()
        {
            SimpleIoc.Default.Register<IPodoService, PodoService>();
            PodoService = SimpleIoc.Default.GetInstance<IPodoService>();
        }

        public async Task<string> GetHashPIN()
        {
            await Task.Delay(400);
            return await PodoService.GetPINCode();
        }
    }
}
