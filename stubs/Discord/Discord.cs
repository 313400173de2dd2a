// Stand-in for the Discord client's game SDK (namespace Discord): the activity set last is kept
// as the current status and printed as the client would show it; each update is answered with
// Result.Ok at the next RunCallbacks.
using System;
using System.Collections.Generic;

namespace Discord
{
    public enum CreateFlags { Default = 0 }
    public enum Result { Ok = 0 }
    public enum LogLevel { Info = 3, Debug = 4 }

    public struct ActivityTimestamps
    {
        public long Start;
    }

    public struct ActivityAssets
    {
        public string LargeImage;
        public string LargeText;
        public string SmallImage;
        public string SmallText;
    }

    public struct Activity
    {
        public string State;
        public string Details;
        public ActivityTimestamps Timestamps;
        public ActivityAssets Assets;
    }

    public class ActivityManager
    {
        public delegate void UpdateActivityHandler(Result result);
        readonly Queue<UpdateActivityHandler> pending = new Queue<UpdateActivityHandler>();

        /// <summary>The status the client shows now.</summary>
        public Activity current { get; private set; }

        public void UpdateActivity(Activity activity, UpdateActivityHandler callback)
        {
            current = activity;
            Console.WriteLine($"[Discord status] {activity.Details} | {activity.State} ({activity.Assets.SmallText})");
            pending.Enqueue(callback);
        }

        internal void RunCallbacks()
        {
            while (pending.Count > 0) pending.Dequeue()?.Invoke(Result.Ok);
        }
    }

    public class Discord : IDisposable
    {
        public delegate void SetLogHookHandler(LogLevel level, string message);
        readonly ActivityManager activityManager = new ActivityManager();
        SetLogHookHandler logHook;
        bool disposed;

        /// <summary>
        /// Both arguments are ignored here; the SDK instead connects to the running Discord client
        /// and throws if that fails.
        /// </summary>
        public Discord(long clientId, ulong flags) { }

        /// <summary>
        /// minLevel is ignored here; the SDK uses it to filter which messages reach the hook.
        /// </summary>
        public void SetLogHook(LogLevel minLevel, SetLogHookHandler callback) => logHook = callback;
        public ActivityManager GetActivityManager() => activityManager;

        public void RunCallbacks()
        {
            if (disposed) throw new ObjectDisposedException(nameof(Discord));
            activityManager.RunCallbacks();
        }

        public void Dispose()
        {
            disposed = true;
            logHook?.Invoke(LogLevel.Info, "Disconnected");
        }
    }
}
