// Stand-in-only host handle (no Unity counterpart): boots a game assembly as the Unity player would, runs frames,
// registers scene builders, quits, and resets between tests.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class PlayerHost
    {
        public static float DefaultDeltaTime = 1f / 60f;
        // When set, each frame also takes its delta time in real time, so work on other threads keeps pace as on a device.
        public static bool RealTime;

        // The scene names in build order: index 0 is the first scene loaded.
        public static void SetBuildScenes(params string[] names) { SceneManager.s_buildScenes = names; }
        public static void RegisterScene(string name, Action builder) { SceneManager.s_builders[name] = builder; }

        // Runs the assembly's [RuntimeInitializeOnLoadMethod] methods in Unity's order around loading the first scene.
        public static void Boot(Assembly game)
        {
            RunInitializers(game, RuntimeInitializeLoadType.SubsystemRegistration);
            RunInitializers(game, RuntimeInitializeLoadType.AfterAssembliesLoaded);
            RunInitializers(game, RuntimeInitializeLoadType.BeforeSplashScreen);
            RunInitializers(game, RuntimeInitializeLoadType.BeforeSceneLoad);
            if (SceneManager.s_buildScenes.Length > 0) SceneManager.Load(SceneManager.s_buildScenes[0], 0, LoadSceneMode.Single);
            RunInitializers(game, RuntimeInitializeLoadType.AfterSceneLoad);
        }

        static void RunInitializers(Assembly game, RuntimeInitializeLoadType when)
        {
            foreach (MethodInfo m in game.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)))
            {
                var a = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                if (a != null && a.loadType == when) m.Invoke(null, null);
            }
        }

        public static void Frame() { Frame(DefaultDeltaTime); }
        public static void Frame(float deltaTime)
        {
            if (RealTime) System.Threading.Thread.Sleep((int)(deltaTime * 1000f));
            PlayerLoop.Frame(deltaTime);
        }
        public static void Frames(int count) { for (int i = 0; i < count; i++) Frame(); }
        public static void Frames(int count, float deltaTime) { for (int i = 0; i < count; i++) Frame(deltaTime); }
        public static void Seconds(float seconds) { for (float t = 0f; t < seconds; t += DefaultDeltaTime) Frame(); }

        // Runs frames until the condition holds; false if it did not within maxFrames.
        public static bool RunUntil(Func<bool> condition, int maxFrames = 600)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                Frame();
            }
            return condition();
        }

        // Asks the player to quit (OnApplicationQuit to every script); true once it has really quit.
        public static bool Quit() { Application.Quit(); return Application.s_quitting; }
        public static bool HasQuit { get { return Application.s_quitting; } }

        // Destroys everything and puts the engine back as it was before Boot.
        public static void Reset()
        {
            RealTime = false;
            PlayerLoop.Reset();
            SceneManager.Reset();
            Time.Reset();
            Application.Reset();
            PlayerPrefs.Reset();
            Input.Reset();
            Physics.Reset();
        }
    }
}
