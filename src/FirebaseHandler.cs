/*
 * Keeps a list of numeric remote-config parameters keyed by name and syncs it with Firebase Remote
 * Config. Offline, Awake replaces the list with the cached copy on disk when that copy is not
 * empty. Online, it checks Firebase dependencies and starts a fetch. When the fetch succeeds,
 * FetchComplete activates the values, refreshes each listed key, pushes timeBetweenTwoAds into
 * AdAssistant and saves the list for the next offline start. UpdateValueFromKey copies a stored
 * value into a caller's field.
 */
using Firebase.Extensions;
using Firebase.RemoteConfig;
using UnityEngine;
using Firebase;
using System.Threading.Tasks;
using System;
using System.Collections.Generic;
using Fireboy;


[Serializable]
public class DataFromFirebase
{
    public string key;
    public double value;
}

public class FirebaseHandler : SingletonMonoBehaviour<FirebaseHandler>
{
    protected bool isFirebaseInitialized = false;
    DependencyStatus dependencyStatus = DependencyStatus.UnavailableOther;
    public List<DataFromFirebase> configParameters;

    public override void Awake()
    {
        base.Awake();
        //  If the internet is not available, download the old data    
        if (!Utilities.IsInternetAvailable())
        {
            List<DataFromFirebase> cachedParameters = FileHandler.GetData(FileHandler.linkData);
            // An empty cache keeps the serialized defaults instead of wiping them.
            if (cachedParameters.Count > 0)
            {
                configParameters = cachedParameters;
            }
            // Returning here means no fetch is tried for the rest of this run.
            return;
        }

        //  If the internet is available, download and store the new data
        Firebase.FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task => {
            dependencyStatus = task.Result;
            if (dependencyStatus == DependencyStatus.Available)
            {
                InitializeFirebase();
            }
            else
            {
                Debug.LogError(
                  "Could not resolve all Firebase dependencies: " + dependencyStatus);
            }
        });
    }

    void InitializeFirebase()
    {
        FetchDataAsync();
        Debug.Log("RemoteConfig configured and ready!");
        // The flag is set as soon as the fetch starts, not when it finishes, because the fetch is
        // not awaited.
        isFirebaseInitialized = true;
    }

    public Task FetchDataAsync()
    {
        Debug.Log("Fetching data...");
        // A zero cache expiration asks for fresh values on every fetch instead of reusing a recent
        // result.
        Task fetchTask = FirebaseRemoteConfig.FetchAsync(TimeSpan.Zero);
        return fetchTask.ContinueWithOnMainThread(FetchComplete);
    }

    void FetchComplete(Task fetchTask)
    {
        try
        {
            if (fetchTask.IsCanceled)
            {
                Debug.Log("Fetch canceled.");
            }
            else if (fetchTask.IsFaulted)
            {
                Debug.Log("Fetch encountered an error.");
            }
            else if (fetchTask.IsCompleted)
            {
                Debug.Log("Fetch completed successfully!");
            }

            var info = FirebaseRemoteConfig.Info;
            Debug.Log(info.LastFetchStatus);
            // The status is read from Info, not from the task, so this switch still runs after a
            // cancelled or faulted task.
            switch (info.LastFetchStatus)
            {
                case LastFetchStatus.Success:
                    FirebaseRemoteConfig.ActivateFetched();
                    Debug.Log(String.Format("Remote data loaded and ready (last fetch time {0}).",
                                   info.FetchTime));
                    //  Update current value 
                    for (int i = 0; i < configParameters.Count; i++)
                    {
                        string key = configParameters[i].key;

                        // Only keys already in the list are refreshed; new keys on the server are
                        // ignored.
                        configParameters[i].value = FirebaseRemoteConfig.GetValue(key).DoubleValue;
                        Debug.Log(FirebaseRemoteConfig.GetValue(key).DoubleValue);
                    }
                    UpdateValueFromKey("timeBetweenTwoAds", ref SingletonMonoBehaviour<AdAssistant>.Instance.timeBetweenTwoAds);

                    //  Saving new data 
                    FileHandler.SaveData(FileHandler.linkData, configParameters);
                    break;
                case LastFetchStatus.Failure:
                    switch (info.LastFetchFailureReason)
                    {
                        case FetchFailureReason.Error:
                            Debug.Log("Fetch failed for unknown reason");
                            break;
                        case FetchFailureReason.Throttled:
                            Debug.Log("Fetch throttled until " + info.ThrottledEndTime);
                            break;
                    }
                    break;
                case LastFetchStatus.Pending:
                    Debug.Log("Latest Fetch call still pending.");
                    break;
            }
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }
    }

    public void UpdateValueFromKey(string key, ref float currentValue)
    {
        for (int i = 0; i < configParameters.Count; i++)
        {
            // A value of zero or below leaves the field untouched, so a stored 0 keeps the current
            // ad interval. With duplicate keys, the last positive value wins.
            if (configParameters[i].key == key && configParameters[i].value > 0)
            {
                currentValue = (float)configParameters[i].value;
            }
        }
    }

}
