using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class SceneLoadingTests : PlayerTest
{
    public SceneLoadingTests()
    {
        PlayerHost.SetBuildScenes("PreLoader", "MainMenu", "Level1", "Level2");
        PlayerHost.RegisterScene("MainMenu", () => new GameObject("Menu"));
        PlayerHost.RegisterScene("Level1", () => new GameObject("Level"));
        PlayerHost.RegisterScene("Level2", () => new GameObject("Level"));
    }

    [Fact]
    public void PreLoaderShowsProgressWithCyclingDotsThenLoadsMainMenu()
    {
        var text = new GameObject("Text").AddComponent<Text>();
        new GameObject("PreLoader").AddComponent<PreLoader>().m_preloadText = text;

        var shown = new List<string>();
        for (int i = 0; i < 3; i++) { PlayerHost.Frame(); shown.Add(text.text); }
        PlayerHost.Frame();

        Assert.Equal(new[] { "Loading 0.3..", "Loading 0.6...", "Loading 0.9." }, shown);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }

    LoadingManager MakeLoadingManager(List<GameObject> storyBoards, out Image overlay, out GameObject[] screens)
    {
        Image fade = new GameObject("Fade").AddComponent<Image>();
        var loadingScreens = new GameObject[6];
        for (int i = 0; i < loadingScreens.Length; i++) loadingScreens[i] = new GameObject("Screen" + i);
        var cam = new GameObject("LoadingCamera").AddComponent<Camera>();
        overlay = fade;
        screens = loadingScreens;
        return Spawn<LoadingManager>("LoadingManager", lm =>
        {
            // The loading screen's parts sit under the manager, which keeps them across loads.
            foreach (GameObject part in loadingScreens.Append(fade.gameObject).Append(cam.gameObject)) part.transform.SetParent(lm.transform);
            Set(lm, "m_fadeOverlay", fade);
            Set(lm, "LoadingScreen", loadingScreens);
            Set(lm, "cam", cam);
            Set(lm, "m_storyBoards", storyBoards);
        });
    }

    [Fact]
    public void LoadSceneByNameWaitsForTheStoryBoardThenActivatesAndFadesIn()
    {
        // A two-page storyboard: the first page turns to the second, which ends the comic.
        var story = new GameObject("Story1");
        var page1 = new GameObject("Page1").AddComponent<ComicButton>();
        page1.Page2 = new GameObject("Page2", typeof(ComicButton));
        page1.Page2.SetActive(false);
        page1.transform.SetParent(story.transform);
        page1.Page2.transform.SetParent(story.transform);
        LoadingManager.LoadScene("Level1");
        LoadingManager manager = MakeLoadingManager(new List<GameObject> { story, null, null }, out Image overlay, out GameObject[] screens);
        Assert.Single(manager.GetComponentsInChildren<Transform>(), t => t.name == "Story1(Clone)");

        PlayerHost.Frame();
        Assert.Equal(1f, overlay.canvasRenderer.GetAlpha());
        PlayerHost.Seconds(1f);
        Assert.True(screens[4].activeSelf, "16:9 camera shows loading screen 4");
        Assert.NotEqual("Level1", SceneManager.GetActiveScene().name);

        manager.GetComponentInChildren<ComicButton>().NextPage();
        PlayerHost.Seconds(1f);
        Assert.NotEqual("Level1", SceneManager.GetActiveScene().name);
        manager.GetComponentInChildren<ComicButton>().EndComic();
        Assert.True(PlayerHost.RunUntil(() => SceneManager.GetActiveScene().name == "Level1"));
        PlayerHost.Seconds(1f);
        Assert.False(screens[4].activeSelf);
        Assert.Equal(0f, overlay.canvasRenderer.GetAlpha());

        // Level2 has no storyboard: its load goes on at once.
        LoadingManager.LoadScene("Level2");
        PlayerHost.Seconds(1f);
        Assert.Equal("Level2", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void LoadSceneByBuildIndexActivatesTheSceneAndFadesIn()
    {
        LoadingManager.sceneToLoadString = "";
        MakeLoadingManager(null, out Image overlay, out GameObject[] screens);
        LoadingManager.LoadScene(2);

        Assert.True(PlayerHost.RunUntil(() => SceneManager.GetActiveScene().name == "Level1"));
        PlayerHost.Seconds(1f);
        Assert.False(screens[4].activeSelf);
        Assert.Equal(0f, overlay.canvasRenderer.GetAlpha());
    }
}
