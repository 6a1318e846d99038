// Stand-in for the Firebase SDK. FirebaseApp answers that its dependencies are available;
// Analytics writes each event to the log; ContinueWithOnMainThread hands the continuation to the
// engine's main thread. Remote Config is a server, so this is a small working
// replacement: FetchAsync reads the published values from the key=value file that the environment
// variable REMOTE_CONFIG_FILE names.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus
    {
        Available,
        UnavailableOther
    }

    public static class FirebaseApp
    {
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync() => Task.FromResult(DependencyStatus.Available);
    }
}

namespace Firebase.Extensions
{
    public static class TaskExtension
    {
        /// <summary>Once the task is done, runs the continuation on Unity's main thread in the next frame.</summary>
        public static Task ContinueWithOnMainThread(this Task task, Action<Task> continuation)
        {
            var done = new TaskCompletionSource();
            task.ContinueWith(finished => UnityEngine.Host.OnMainThread(() =>
            {
                try
                {
                    continuation(finished);
                    done.SetResult();
                }
                catch (Exception e)
                {
                    done.SetException(e);
                }
            }));
            return done.Task;
        }
    }
}

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name, string parameterName, int parameterValue) =>
            UnityEngine.Debug.Log("Analytics event " + name + " (" + parameterName + " = " + parameterValue + ")");
    }
}

namespace Firebase.RemoteConfig
{
    public enum LastFetchStatus
    {
        Success,
        Failure,
        Pending
    }

    public enum FetchFailureReason
    {
        Error,
        Throttled
    }

    public class ConfigInfo
    {
        public LastFetchStatus LastFetchStatus { get; internal set; } = LastFetchStatus.Pending;
        public FetchFailureReason LastFetchFailureReason { get; internal set; }
        public DateTime FetchTime { get; internal set; }
        public DateTime ThrottledEndTime { get; internal set; }
    }

    public struct ConfigValue
    {
        public double DoubleValue { get; internal set; }
    }

    public static class FirebaseRemoteConfig
    {
        public const string ValuesFileVariable = "REMOTE_CONFIG_FILE";
        static Dictionary<string, double> fetched = new Dictionary<string, double>();
        static Dictionary<string, double> activated = new Dictionary<string, double>();

        public static ConfigInfo Info { get; } = new ConfigInfo();

        /// <summary>A readable values file is a success; a missing one a failure, and the task faults.</summary>
        public static Task FetchAsync(TimeSpan cacheExpiration)
        {
            string path = Environment.GetEnvironmentVariable(ValuesFileVariable);
            if (path == null || !File.Exists(path))
            {
                Info.LastFetchStatus = LastFetchStatus.Failure;
                Info.LastFetchFailureReason = FetchFailureReason.Error;
                return Task.FromException(new FileNotFoundException("No published Remote Config values", path));
            }
            var values = new Dictionary<string, double>();
            foreach (string line in File.ReadAllLines(path))
            {
                string[] pair = line.Split('=', 2);
                if (pair.Length == 2 && double.TryParse(pair[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double value))
                {
                    values[pair[0].Trim()] = value;
                }
            }
            fetched = values;
            Info.LastFetchStatus = LastFetchStatus.Success;
            Info.FetchTime = DateTime.Now;
            return Task.CompletedTask;
        }

        public static bool ActivateFetched()
        {
            activated = fetched;
            return true;
        }

        /// <summary>The active value, 0 for a key it lacks.</summary>
        public static ConfigValue GetValue(string key) =>
            new ConfigValue { DoubleValue = activated.TryGetValue(key, out double value) ? value : 0 };
    }
}
