// Stand-in for the Unity engine's scene management: the start registers its scenes, built in code, in build order.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static Scene active = new Scene { buildIndex = -1 };
        static int pending = -1;

        public static void Register(string name, Action build) { scenes.Add((name, build)); }

        public static Scene GetActiveScene() { return active; }

        public static void LoadScene(string sceneName)
        {
            int index = scenes.FindIndex(s => s.name == sceneName);
            if (index < 0) Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
            else LoadScene(index);
        }

        // Inside a frame the scene loads at its end.
        public static void LoadScene(int sceneBuildIndex)
        {
            // An index outside the registered scenes is not checked here and throws when loaded,
            // while Unity logs an error instead.
            pending = sceneBuildIndex;
            if (!Engine.inFrame) LoadPending();
        }

        internal static void LoadPending()
        {
            if (pending < 0) return;
            int index = pending;
            pending = -1;
            active = new Scene { name = scenes[index].name, buildIndex = index };
            Engine.LoadScene(scenes[index].build);
        }
    }
}
