/*
 * Checks an entered PIN against a stored hash. PinValidator turns the entered characters into a
 * string, hashes it with ICryptoService.SHA512StringHash, and returns true only when the result
 * equals CorrectPIN, which must be set before the validator runs.
 */
using System;
using System.Collections.Generic;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using PodoChallenge.Services;

namespace PodoChallenge.ViewModels
{
    public class PinViewModel : ViewModelBase
    {
        readonly ICryptoService cryptoService;
        public Func<IList<char>, bool> PinValidator { get; }

        public string CorrectPIN { get; set; }

        public PinViewModel()
        {
            cryptoService = SimpleIoc.Default.GetInstance<ICryptoService>();
            PinValidator = arg =>
            {
                var pin = "";
                for (int i = 0; i < arg.Count; i++)
                {
                    var c = arg[i];
                    // c - '0' is an int, so each digit character appends its own digit; e.g. '4',
                    // '0', '7' builds "407".
                    pin += (c - '0');
                }

                if (cryptoService.SHA512StringHash(pin) != CorrectPIN)
                {
                    return false;
                }
                else
                {
                    return true;
                }


            };
        }
    }
}
