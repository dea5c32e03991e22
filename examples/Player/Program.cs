// The start: does Unity's part and no more. Boots the game assembly, loads the first scene (a PreLoader and the
// objects tagged MainCamera and AudioManager), runs frames until MainMenu is active and the profile has loaded,
// then quits. Nothing else is built in code: no menus, no levels.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Program
{
    public static readonly string[] BuildScenes = { "PreLoader", "MainMenu" };

    // What every scene holds for GameGlobals to look up after each load.
    static void SceneBasics()
    {
        new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        new GameObject("AudioManager", typeof(AudioSource), typeof(AudioManager)) { tag = "AudioManager" };
    }

    static int Main()
    {
        PlayerHost.SetBuildScenes(BuildScenes);
        PlayerHost.RegisterScene("PreLoader", () =>
        {
            SceneBasics();
            var preLoader = new GameObject("PreLoader").AddComponent<PreLoader>();
            preLoader.m_preloadText = new GameObject("LoadingText").AddComponent<Text>();
        });
        PlayerHost.RegisterScene("MainMenu", SceneBasics);

        PlayerHost.RealTime = true;
        bool saved = new LocalStorage().DoesStorageExist();
        PlayerHost.Boot(typeof(PreLoader).Assembly);
        bool ready = PlayerHost.RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu" && GameGlobals.PlayerProfile.IsPlayerProfileDataLoaded
                                               && GameGlobals.Platform.authentication.IsAuthenticated, 1200);
        Console.WriteLine(ready
            ? "Player: MainMenu is active and the profile has loaded after " + Time.frameCount + " frames."
            : "Player: MainMenu, the profile or the sign-in was not ready after " + Time.frameCount + " frames (scene '" + SceneManager.GetActiveScene().name + "').");
        var authentication = GameGlobals.PlayerProfile.authenticationData;
        Console.WriteLine("Player: profile " + (saved ? "loaded from " : "created in ") + LocalStorage.FilePath
            + "; signed in by " + authentication.ActiveAuthenticationMethod + " as " + authentication.GetAuthenticationId(authentication.ActiveAuthenticationMethod) + ".");
        if (!PlayerHost.Quit()) PlayerHost.RunUntil(() => PlayerHost.HasQuit, 600);
        Console.WriteLine(PlayerHost.HasQuit ? "Player: quit." : "Player: the game did not quit.");
        return ready && PlayerHost.HasQuit ? 0 : 1;
    }
}
