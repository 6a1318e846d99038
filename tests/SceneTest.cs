using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty scene and empty player preferences.</summary>
public abstract class SceneTest
{
    protected SceneTest()
    {
        Host.Clear();
        PlayerPrefs.DeleteAll();
    }

    protected static T Find<T>() where T : Object => (T)Object.FindObjectOfType(typeof(T));

    protected static string LastSound() => GameObject.Find("Sounds").GetComponent<AudioSource>().played.LastOrDefault()?.name;
}
