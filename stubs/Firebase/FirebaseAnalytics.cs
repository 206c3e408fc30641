// Stand-in for Firebase Analytics: prints each event it would send, while collection is on.
using System;
using System.Globalization;
using System.Linq;

namespace Firebase.Analytics
{
    public sealed class Parameter
    {
        readonly string text;

        Parameter(string name, object value) { text = name + "=" + Convert.ToString(value, CultureInfo.InvariantCulture); }
        public Parameter(string name, string value) : this(name, (object)value) { }
        public Parameter(string name, long value) : this(name, (object)value) { }

        public override string ToString() => text;
    }

    public static class FirebaseAnalytics
    {
        static bool enabled = true;

        public static void SetAnalyticsCollectionEnabled(bool enabled) => FirebaseAnalytics.enabled = enabled;

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            // Prints the event to the console instead of sending it, unlike Firebase Analytics,
            // which queues it for upload.
            if (enabled) Console.WriteLine(string.Join(" ", new[] { "analytics", name }.Concat(parameters.Select(p => p.ToString()))));
        }

        public static void SetCurrentScreen(string screenName, string screenClass)
        {
            if (enabled) Console.WriteLine("analytics screen " + screenName);
        }
    }
}
