// Stand-in for App Center's analytics on the phone stand-in: prints each tracked event.
using System;

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static void TrackEvent(string name) => Console.WriteLine("phone: analytics event: " + name);
    }
}
