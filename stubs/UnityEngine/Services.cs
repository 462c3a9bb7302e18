// Stand-ins for UnityEngine.SceneManagement (scene builders that the host registers), Analytics
// (events go to the log) and Advertisements (an ad service, not rebuilt: it shows nothing).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();

        /// <summary>The host registers the code that builds scene index.</summary>
        public static void Register(int index, Action build) { builders[index] = build; }

        /// <summary>Destroys every object and builds the scene again.</summary>
        public static void LoadScene(int index)
        {
            Engine.Clear();
            builders[index]();
        }
    }
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData) =>
            Console.WriteLine("[analytics] " + customEventName + " " + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value)));
    }
}

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        static bool initialized;

        /// <summary>How many ads were shown (nothing is shown).</summary>
        public static int shownCount { get; private set; }

        public static void Initialize(string gameId) { initialized = true; }
        public static bool IsReady() => initialized;
        public static void Show() { shownCount++; }
    }
}
