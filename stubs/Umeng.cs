// Stand-in for the Umeng analytics SDK (Umeng.Analytics): plain replacement so the game's code runs
// without it. No analytics are collected or sent; each call only logs that it was made.
namespace Umeng
{
    public static class Analytics
    {
        public static void StartWithAppKeyAndChannelId(string appKey, string channelId) =>
            UnityEngine.Debug.Log("Umeng.Analytics: start (channel " + channelId + ")");

        public static void onPause() { }

        public static void onResume() { }

        public static void onKillProcess() { }
    }
}
