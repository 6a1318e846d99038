/*
 * Checks that fetched remote values for the listed keys update settings and are written to a
 * binary cache file, which FirebaseHandler reads back when offline. Each test points
 * FileHandler.linkData into its own temporary folder. Dispose restores reachability, clears the
 * values-file variable and deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using Firebase.RemoteConfig;
using UnityEngine;
using Xunit;

/// <summary>A cached entry of a type from outside the game: the cache's binder must refuse it.</summary>
[Serializable]
public class ForeignData : DataFromFirebase
{
}

public class RemoteSettingsTests : SceneTest, IDisposable
{
    /// <summary>
    /// xUnit creates a new instance for each test, so every test gets its own folder.
    /// </summary>
    readonly string folder = Directory.CreateTempSubdirectory().FullName;

    public RemoteSettingsTests()
    {
        FileHandler.linkData = Path.Combine(folder, "gameInfo.dat");
    }

    public void Dispose()
    {
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Environment.SetEnvironmentVariable(FirebaseRemoteConfig.ValuesFileVariable, null);
        Directory.Delete(folder, true);
    }

    /// <summary>
    /// Reads the cache and treats a file not yet written, which throws IOException, as an empty
    /// list.
    /// </summary>
    static List<DataFromFirebase> Cached()
    {
        try { return FileHandler.GetData(FileHandler.linkData); }
        catch (IOException) { return new List<DataFromFirebase>(); }
    }

    [Fact]
    public void OnlineTheListedKeysTakeTheFetchedValuesAndAreCached()
    {
        string values = Path.Combine(folder, "values.txt");
        // Only listed keys are taken: timeBetweenTwoAds becomes 45 and is the single cached entry,
        // while the unlisted key is dropped.
        File.WriteAllText(values, "timeBetweenTwoAds=45\nunlisted=3\n");
        Environment.SetEnvironmentVariable(FirebaseRemoteConfig.ValuesFileVariable, values);
        Scenes.Open("StartScene");
        // Firebase fetches on another thread and answers in a frame.
        Assert.True(SpinWait.SpinUntil(() => { Host.Step(); return Cached().Count > 0; }, 5000));
        Assert.Equal(45f, AdAssistant.Instance.timeBetweenTwoAds);
        Assert.Equal(("timeBetweenTwoAds", 45.0), (Cached().Single().key, Cached().Single().value));
    }

    [Fact]
    public void OfflineANonEmptyCacheReplacesTheListAndAnEmptyOneKeepsIt()
    {
        Application.internetReachability = NetworkReachability.NotReachable;
        // Offline, a cached value of 12 replaces the list, while an empty cache keeps the built-in
        // entry of 30.
        FileHandler.SaveData(FileHandler.linkData, new List<DataFromFirebase> { new DataFromFirebase { key = "timeBetweenTwoAds", value = 12 } });
        Scenes.Open("StartScene");
        DataFromFirebase listed = Find<FirebaseHandler>().configParameters.Single();
        Assert.Equal(("timeBetweenTwoAds", 12.0), (listed.key, listed.value));

        FileHandler.SaveData(FileHandler.linkData, new List<DataFromFirebase>());
        Scenes.Open("StartScene");
        Assert.Equal(30, Find<FirebaseHandler>().configParameters.Single().value);
    }

    [Fact]
    public void CacheOfAForeignTypeOrGarbageReadsAsEmpty()
    {
        using (FileStream file = File.Create(FileHandler.linkData))
        {
            // Both an entry of the foreign type and text that is not a cache at all read as an
            // empty list.
            new BinaryFormatter().Serialize(file, new List<DataFromFirebase> { new ForeignData { key = "timeBetweenTwoAds", value = 1 } });
        }
        Assert.Empty(FileHandler.GetData(FileHandler.linkData));
        File.WriteAllText(FileHandler.linkData, "not a cache");
        Assert.Empty(FileHandler.GetData(FileHandler.linkData));
    }

    [Fact]
    public void OnlyAPositiveListedValueUpdatesASetting()
    {
        Application.internetReachability = NetworkReachability.NotReachable;
        FirebaseHandler handler = new GameObject("FirebaseHandler").AddComponent<FirebaseHandler>();
        handler.configParameters = new[] { ("zero", 0.0), ("negative", -2.0), ("positive", 7.0) }
            .Select(pair => new DataFromFirebase { key = pair.Item1, value = pair.Item2 }).ToList();
        float setting = 3;
        // A zero, a negative or a missing key leaves the setting at 3, and only the positive 7
        // replaces it.
        foreach (string key in new[] { "zero", "negative", "missing" })
        {
            handler.UpdateValueFromKey(key, ref setting);
            Assert.Equal(3, setting);
        }
        handler.UpdateValueFromKey("positive", ref setting);
        Assert.Equal(7, setting);
    }
}
