// Stand-in for the Microsoft.AppCenter packages (Analytics, Crashes; not served by any registry):
// Start, TrackEvent and TrackError each write a line to standard error.
using System;
using System.Collections.Generic;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static void Start(string appSecret, params Type[] services)
        {
            Console.Error.WriteLine($"AppCenter: started with {string.Join(", ", (object[])services)}");
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            Console.Error.WriteLine($"AppCenter: event {name}");
        }
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            Console.Error.WriteLine($"AppCenter: error {exception.GetType().Name}: {exception.Message}");
        }
    }
}
