// A stand-in for the Unity engine, written for this project (not Unity's code).
// Scenes are built by the builders the host registers (Host.RegisterScene); a load requested
// during a frame happens at the end of that frame.
using System;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        internal Scene(string name)
        {
            this.name = name;
        }

        public string name { get; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return new Scene(Engine.activeScene);
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        // Every scene object is destroyed at the end of the frame, then the scene's builder runs.
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (mode != LoadSceneMode.Single)
            {
                throw new NotSupportedException("Only LoadSceneMode.Single is supported.");
            }
            if (!Engine.builders.ContainsKey(sceneName))
            {
                Engine.Warn("Scene '" + sceneName + "' couldn't be loaded: no builder is registered for it.");
                return;
            }
            Engine.pendingScene = sceneName;
        }
    }
}
