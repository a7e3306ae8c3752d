// Stand-in for Xamarin.Essentials on the phone stand-in: the manufacturer comes from PODO_MANUFACTURER
// and a composed mail is printed.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class DeviceInfo
    {
        public static string Manufacturer => Environment.GetEnvironmentVariable("PODO_MANUFACTURER") ?? "";
    }

    public class EmailMessage
    {
        public string Subject { get; set; }
        public string Body { get; set; }
        public List<string> To { get; set; }
    }

    public static class Email
    {
        public static Task ComposeAsync(EmailMessage message)
        {
            Console.WriteLine($"phone: mail to {string.Join(", ", message.To)}: {message.Subject}\n{message.Body}");
            return Task.CompletedTask;
        }
    }
}
