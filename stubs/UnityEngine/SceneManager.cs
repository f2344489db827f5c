// Stand-in of the Unity engine's scene loading (UnityEngine.SceneManagement), not the engine itself:
// each scene is built by the code that the start program registered under its name.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static string pendingScene;

        public static string ActiveSceneName { get; private set; }

        internal static bool IsLoadPending
        {
            get { return pendingScene != null; }
        }

        public static void Register(string sceneName, Action build)
        {
            scenes[sceneName] = build;
        }

        /// <summary>
        /// Takes effect at the end of the frame: every object of the current scene is destroyed and
        /// the named scene is built.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            pendingScene = sceneName;
        }

        internal static void LoadPending()
        {
            if (pendingScene == null)
            {
                return;
            }
            string sceneName = pendingScene;
            pendingScene = null;
            PlayerLoop.DestroyAll();
            ActiveSceneName = sceneName;
            scenes[sceneName]();
        }
    }
}
