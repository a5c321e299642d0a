// Stand-in for the Unity engine's scene management (UnityEngine.SceneManagement, AsyncOperation).
// A scene is built by the host's builder registered under its name (an unregistered name loads an
// empty scene); loads happen at the end of the frame, async ones climb to 0.9 over frames and wait
// there while allowSceneActivation is false.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;
        internal SceneManagement.LoadSceneMode mode;
        internal bool isUnload;

        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        /// <summary>
        /// Stored but never read, so operations finish in list order; Unity uses priority to order
        /// queued async operations.
        /// </summary>
        public int priority { get; set; }
        public event Action<AsyncOperation> completed;

        internal void Complete()
        {
            progress = 1f;
            isDone = true;
            completed?.Invoke(this);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        internal Engine.SceneRecord record;

        public string name => record?.name;
        /// <summary>
        /// The path is always made from the name under Assets/Scenes; in Unity it is the scene
        /// asset's real path in the project.
        /// </summary>
        public string path => record == null ? "" : "Assets/Scenes/" + record.name + ".unity";
        public bool isLoaded => record != null && record.isLoaded;
    }

    public static class SceneManager
    {
        private const float asyncStep = 0.15f;
        private static readonly List<(string name, LoadSceneMode mode)> pendingLoads = new List<(string, LoadSceneMode)>();
        private static readonly List<AsyncOperation> operations = new List<AsyncOperation>();

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;

        public static int sceneCount => Engine.scenes.Count;

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            pendingLoads.Add((sceneName, mode));
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var operation = new AsyncOperation { sceneName = sceneName, mode = mode };
            operations.Add(operation);
            return operation;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            var operation = new AsyncOperation { sceneName = sceneName, isUnload = true };
            operations.Add(operation);
            return operation;
        }

        public static Scene GetActiveScene() => new Scene { record = Engine.activeScene };
        public static Scene GetSceneAt(int index) => new Scene { record = Engine.scenes[index] };
        public static Scene GetSceneByName(string name) => new Scene { record = Engine.scenes.FirstOrDefault(s => s.name == name) };

        internal static void EndOfFrame()
        {
            foreach (AsyncOperation operation in operations.ToList())
            {
                if (operation.isUnload)
                {
                    operations.Remove(operation);
                    Unload(operation.sceneName);
                    operation.Complete();
                }
                else if (operation.progress < 0.9f)
                {
                    // Progress rises by a fixed 0.15 per end of frame, reaching 0.9 on the sixth;
                    // Unity's follows the actual loading.
                    operation.progress = Math.Min(0.9f, operation.progress + asyncStep);
                }
                else if (operation.allowSceneActivation)
                {
                    operations.Remove(operation);
                    Load(operation.sceneName, operation.mode);
                    operation.Complete();
                }
            }
            while (pendingLoads.Count > 0)
            {
                var (name, mode) = pendingLoads[0];
                pendingLoads.RemoveAt(0);
                Load(name, mode);
            }
        }

        private static void Load(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                // The engine leaves the order of the roots open; the last made goes first, so the
                // scene's managers (made first) are still there while the others disable.
                foreach (GameObject go in Engine.LiveObjects().Where(g => g.scene != Engine.dontDestroyOnLoad && g.transform.parent == null).Reverse())
                {
                    if (!go.destroyed)
                    {
                        Engine.DestroyNow(go);
                    }
                }
                foreach (Engine.SceneRecord old in Engine.scenes.ToList())
                {
                    old.isLoaded = false;
                    Engine.scenes.Remove(old);
                    sceneUnloaded?.Invoke(new Scene { record = old });
                }
            }
            var record = new Engine.SceneRecord { name = name };
            Engine.scenes.Add(record);
            if (mode == LoadSceneMode.Single || Engine.activeScene == null)
            {
                Engine.activeScene = record;
                Time.LevelLoaded();
            }
            Engine.Print("Scene loaded: " + name + (mode == LoadSceneMode.Additive ? " (additive)" : ""));
            Engine.buildingScene = record;
            using (Engine.Building())
            {
                // A name with no builder still makes an empty, loaded scene; Unity instead logs an
                // error and loads nothing for a scene not in the build.
                if (Engine.builders.TryGetValue(name, out Action builder))
                {
                    Engine.Guard(builder);
                }
            }
            Engine.buildingScene = null;
            Engine.AwakeNew(Engine.LiveObjects().Where(g => g.scene == record));
            var scene = new Scene { record = record };
            Engine.Guard(() => sceneLoaded?.Invoke(scene, mode));
        }

        private static void Unload(string name)
        {
            Engine.SceneRecord record = Engine.scenes.FirstOrDefault(s => s.name == name);
            if (record == null)
            {
                return;
            }
            foreach (GameObject go in Engine.LiveObjects().Where(g => g.scene == record && g.transform.parent == null).Reverse())
            {
                Engine.DestroyNow(go);
            }
            record.isLoaded = false;
            Engine.scenes.Remove(record);
            if (Engine.activeScene == record)
            {
                Engine.activeScene = Engine.scenes.FirstOrDefault();
            }
            Engine.Guard(() => sceneUnloaded?.Invoke(new Scene { record = record }));
        }

        internal static void ResetState()
        {
            pendingLoads.Clear();
            operations.Clear();
            sceneLoaded = null;
            sceneUnloaded = null;
        }
    }
}
