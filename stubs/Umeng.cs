// Stand-in for the Umeng analytics SDK (namespace Umeng): nothing is sent; each call is kept, in
// order, in Analytics.calls and printed.
using System;
using System.Collections.Generic;

namespace Umeng
{
    public class Analytics
    {
        public static List<string> calls = new List<string>();

        protected static void Keep(string call)
        {
            calls.Add(call);
            Console.WriteLine("analytics: " + call);
        }

        public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
            Keep("StartWithAppKeyAndChannelId " + appKey + " " + channelId);
        }

        public static void Event(string eventId)
        {
            Keep("Event " + eventId);
        }

        public static void onPause()
        {
            Keep("onPause");
        }

        public static void onResume()
        {
            Keep("onResume");
        }

        public static void onKillProcess()
        {
            Keep("onKillProcess");
        }
    }

    public class GA : Analytics
    {
        public static void StartLevel(string level)
        {
            Keep("StartLevel " + level);
        }

        public static void FailLevel(string level)
        {
            Keep("FailLevel " + level);
        }

        public static void FinishLevel(string level)
        {
            Keep("FinishLevel " + level);
        }
    }
}
