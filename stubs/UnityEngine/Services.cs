// Stand-in for Unity's static services: Time, Input (no input axes here), Debug (to the console),
// PlayerPrefs (in memory), Application, SceneManager (the build's scene list, given by the host),
// the coroutine wait and the script attributes.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1;
        public static float fixedDeltaTime => 0.02f;
        public static float deltaTime => fixedDeltaTime * timeScale;
    }

    public static class Input
    {
        public static float GetAxis(string axisName) => 0;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> values = new Dictionary<string, int>();

        public static int GetInt(string key) => values.TryGetValue(key, out int value) ? value : 0;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void DeleteAll() => values.Clear();
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        public static readonly string persistentDataPath =
            Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TwoCharacterPuzzle")).FullName;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string itemName)
        {
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public enum LoadSceneMode
    {
        Single
    }

    public static class SceneManager
    {
        static string[] buildScenes = new string[0];
        static Scene activeScene;

        /// <summary>Raised once the old scene is gone; the host builds the new one here.</summary>
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>The host gives the build's scene list (Unity's Build Settings).</summary>
        public static void SetBuildScenes(params string[] names) => buildScenes = names;

        public static int sceneCountInBuildSettings => buildScenes.Length;
        public static Scene GetActiveScene() => activeScene;

        public static void LoadScene(string sceneName)
        {
            int buildIndex = Array.IndexOf(buildScenes, sceneName);
            if (buildIndex < 0) throw new ArgumentException("Scene '" + sceneName + "' is not in the build settings");
            foreach (GameObject root in GameObject.all.ToArray())
            {
                if (root.transform.parent == null) Object.Destroy(root);
            }
            activeScene = new Scene { name = sceneName, buildIndex = buildIndex };
            sceneLoaded?.Invoke(activeScene, LoadSceneMode.Single);
        }
    }
}

// The three namespaces below exist only for the scripts' usings; a namespace needs a type to exist.
namespace UnityEngine.Events
{
    public delegate void UnityAction();
}

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
    }
}

namespace UnityEngine.UIElements
{
    public class VisualElement
    {
    }
}
