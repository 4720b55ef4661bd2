// Stand-in for the Unity engine's UnityEngine.SceneManagement (not the real engine): scenes by name.
// Loading one (at the start of the next frame, or once an async load may activate) destroys every
// root object not kept by DontDestroyOnLoad, then builds the scene: one root object carrying the
// game's component named "<scene>Controller" where the game has one, its fields filled and laid out as
// the scene would (see SceneData), beside the EventSystem and the main camera every UI scene has; other
// scenes are empty. The sceneUnloaded and sceneLoaded events follow. A name that is not a scene of the
// build (BuildScenes) is refused with an error, and the current scene stays.
using System;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        private readonly string sceneName;

        internal Scene(string name)
        {
            sceneName = name;
        }

        public string name
        {
            get { return sceneName; }
        }

        internal bool IsValid()
        {
            return sceneName != null;
        }
    }

    public static class SceneManager
    {
        private static Scene activeScene;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static event UnityAction<Scene> sceneUnloaded;

        public static Scene GetActiveScene()
        {
            return activeScene;
        }

        /// <summary>The scenes of the build: the game's controllers' scenes and the empty loading scene.</summary>
        private static readonly string[] BuildScenes = { "Splash", "Loader", "Lobby", "Game", "ForceUpdate" };

        public static void LoadScene(string sceneName)
        {
            LoadSceneAsync(sceneName);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            if (Array.IndexOf(BuildScenes, sceneName) < 0)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            return new AsyncOperation(() => LoadNow(sceneName));
        }

        /// <summary>Replaces the scene at once.</summary>
        internal static void LoadNow(string sceneName)
        {
            Scene previous = activeScene;
            foreach (GameObject root in Engine.RootObjects())
            {
                if (!root.keptOnLoad)
                {
                    root.DestroyNow();
                }
            }
            if (previous.IsValid() && sceneUnloaded != null)
            {
                sceneUnloaded(previous);
            }
            activeScene = new Scene(sceneName);
            Type controller = FindControllerType(sceneName + "Controller");
            if (controller != null)
            {
                // A UI scene carries the event system (the game reads its input module), then its controller,
                // whose fields the scene's data fills before anything wakes up.
                GameObject eventSystem = new GameObject("EventSystem", false);
                eventSystem.AddComponent<EventSystems.EventSystem>();
                eventSystem.AddComponent<EventSystems.StandaloneInputModule>();
                GameObject mainCamera = new GameObject("Main Camera", false);
                mainCamera.tag = "MainCamera";
                mainCamera.AddComponent<Camera>();
                GameObject root = new GameObject(controller.Name);
                SceneData.AddFilled(root, controller);
                SceneData.LayOut(root);
                root.ActivateNewTree();
            }
            if (sceneLoaded != null)
            {
                sceneLoaded(activeScene, LoadSceneMode.Single);
            }
        }

        private static Type FindControllerType(string typeName)
        {
            foreach (Type type in typeof(SceneManager).Assembly.GetTypes())
            {
                if (type.Name == typeName && typeof(MonoBehaviour).IsAssignableFrom(type) && !type.IsAbstract && !type.IsGenericTypeDefinition)
                {
                    return type;
                }
            }
            return null;
        }
    }
}
