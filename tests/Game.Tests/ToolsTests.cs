/*
 * Exercises the game's tool, debug, layout, effect and editor scripts inside a simulated player,
 * with one xUnit fact per group of scripts. Each fact builds its own objects, through Spawn with a
 * setup callback or by adding components to an inactive object so fields are set before the object
 * wakes. It then drives time with PlayerHost.Frame, Frames or Seconds and asserts on the results.
 * Debug output is gathered into a shared log list by a handler added in the constructor and
 * removed in Dispose. Facts that need the full game call BootGame, which makes Dispose quit the
 * player afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using UnityEditor;
using UnityEngine;
using UnityEngine.UI;
using Unity.Cloud.BugReporting.Plugin;
using UnityEngine.EventSystems;
using UnityTest;
using Xunit;

public class ToolsTests : PlayerTest
{
    /// <summary>
    /// Every Debug message raised while a fact runs, in order; facts clear it or search it for
    /// expected lines.
    /// </summary>
    readonly List<string> log = new List<string>();
    /// <summary>
    /// Set once BootGame starts the player, so Dispose knows a quit is owed.
    /// </summary>
    bool booted;

    /// <summary>
    /// xUnit makes a new instance per fact, so each instance subscribes its own log handler here
    /// and drops it in Dispose.
    /// </summary>
    public ToolsTests() { Debug.logged += Logged; }
    void Logged(string message, LogType type) { log.Add(message); }

    public override void Dispose()
    {
        Debug.logged -= Logged;
        // A false from Quit means shutdown did not finish at once, so the player is pumped until
        // HasQuit turns true; a fact that never booted skips this.
        if (booted && !PlayerHost.Quit()) PlayerHost.RunUntil(() => PlayerHost.HasQuit);
        base.Dispose();
    }

    // Boots the game as the player does, into a scene with the main camera, and waits for the profile.
    void BootGame()
    {
        // Clears backend state left by an earlier fact before this boot.
        GameSparks.Core.GSBackend.Reset();
        PlayerHost.SetBuildScenes("Game");
        // The callback builds the scene when the player loads "Game", giving it the camera and
        // audio objects found by tag.
        PlayerHost.RegisterScene("Game", () =>
        {
            new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
            new GameObject("AudioManager", typeof(AudioSource), typeof(AudioManager)) { tag = "AudioManager" };
        });
        PlayerHost.RealTime = true;
        booted = true;
        // booted is set before Boot so that Dispose still quits the player if Boot or the wait
        // below throws; the game's assembly is passed so the player finds the game's own types.
        PlayerHost.Boot(typeof(GameGlobals).Assembly);
        // Fails the fact if RunUntil gives up before the profile loads, rather than letting later
        // steps read an unloaded profile.
        Assert.True(PlayerHost.RunUntil(() => GameGlobals.PlayerProfile.IsPlayerProfileDataLoaded));
    }

    /// <summary>
    /// parent may be null for a root object; with a new RectTransform's centred anchors, sizeDelta
    /// is the rectangle's actual size.
    /// </summary>
    static GameObject Rect(string name, Transform parent, Vector2 size)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent);
        ((RectTransform)go.transform).sizeDelta = size;
        return go;
    }

    // A one-mail SMTP server on 127.0.0.1 that offers STARTTLS with a self-signed certificate and
    // gives back what the client sent after DATA (the client keeps its connection for the next mail,
    // so no QUIT comes); it stops after one mail or 20 seconds.
    static Task<string> ServeOneMail(TcpListener listener, X509Certificate2 certificate)
    {
        return Task.Run(async () =>
        {
            // The deadline bounds only the wait for a connection; the socket timeouts set below
            // bound each read and write once a client is in.
            using var deadline = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(20));
            using TcpClient client = await listener.AcceptTcpClientAsync(deadline.Token);
            client.ReceiveTimeout = client.SendTimeout = 20000;
            Stream stream = client.GetStream();
            var reader = new StreamReader(stream, Encoding.ASCII);
            // Reply writes to whatever stream holds at call time, so once STARTTLS swaps in the
            // SslStream every later reply goes out encrypted.
            void Reply(string line) { byte[] b = Encoding.ASCII.GetBytes(line + "\r\n"); stream.Write(b, 0, b.Length); stream.Flush(); }
            Reply("220 localhost ESMTP stand-in");
            bool tls = false;
            var data = new StringBuilder();
            // Reading stops when the client closes the connection, after the mail's DATA, or after
            // QUIT.
            for (string line; (line = reader.ReadLine()) != null;)
            {
                string verb = line.Split(' ')[0].ToUpperInvariant();
                // Before TLS the EHLO answer is a two-line reply, a 250- continuation line and
                // then the STARTTLS offer; after TLS it is one line with no offer.
                if (verb == "EHLO") Reply(tls ? "250 localhost" : "250-localhost\r\n250 STARTTLS");
                else if (verb == "STARTTLS")
                {
                    Reply("220 Ready to start TLS");
                    var ssl = new SslStream(stream);
                    ssl.AuthenticateAsServer(certificate);
                    stream = ssl;
                    // The old reader wraps the plain socket and may hold buffered bytes from it,
                    // so a new reader is needed for the decrypted lines.
                    reader = new StreamReader(stream, Encoding.ASCII);
                    tls = true;
                }
                else if (verb == "DATA")
                {
                    Reply("354 End data with <CR><LF>.<CR><LF>");
                    // Lines up to the lone "." are kept, each ended with \n because ReadLine has
                    // already dropped the CR LF; AttachmentText depends on this \n-only form.
                    for (string d; (d = reader.ReadLine()) != null && d != ".";) data.Append(d).Append('\n');
                    Reply("250 Queued");
                    // The loop ends here without waiting for QUIT, since the client keeps its
                    // connection open.
                    break;
                }
                else if (verb == "QUIT") { Reply("221 Bye"); break; }
                else Reply("250 OK");
            }
            // A mail sent in the clear yields text with no Subject line, so the Contains checks in
            // the fact fail and show this message.
            return tls ? data.ToString() : "the mail came without STARTTLS";
        });
    }

    /// <summary>
    /// CreateFile must both write logfile.txt under DataPath and send the same text as a mail
    /// attachment over SMTP with STARTTLS.
    /// </summary>
    [Fact]
    public async Task BugReportWritesTheDeviceFileAndMailsItOverStartTls()
    {
        using RSA key = RSA.Create(2048);
        // A throwaway 2048-bit RSA key signs a certificate for localhost, valid from five minutes
        // ago to an hour ahead, so small clock differences do not reject it.
        var request = new CertificateRequest("CN=localhost", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        using X509Certificate2 made = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddMinutes(-5), DateTimeOffset.UtcNow.AddHours(1));
        using X509Certificate2 certificate = X509CertificateLoader.LoadPkcs12(made.Export(X509ContentType.Pfx), null);
        // Port 0 lets the operating system pick a free port, read back from LocalEndpoint when the
        // report is configured.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
#pragma warning disable SYSLIB0014 // SmtpClient checks the server's certificate through this callback only.
        // The global callback is saved and put back in finally, so later facts are not left
        // accepting this certificate.
        RemoteCertificateValidationCallback previous = ServicePointManager.ServerCertificateValidationCallback;
        // Only a certificate whose hash matches the one just made passes; any other certificate,
        // or none, fails the handshake.
        ServicePointManager.ServerCertificateValidationCallback = (s, cert, chain, errors) => cert != null && cert.GetCertHashString() == certificate.GetCertHashString();
        try
        {
            // The listener is already started, so the client's connect succeeds even if this task
            // has not yet reached its accept call.
            Task<string> received = ServeOneMail(listener, certificate);
            var report = Spawn<GuiBugReport>("BugReport", r =>
            {
                r.summaryText = new GameObject("Summary").AddComponent<InputField>();
                r.detailedText = new GameObject("Details").AddComponent<InputField>();
                r.smtpHost = "127.0.0.1";
                r.smtpPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            });
            report.summaryText.text = "Tower vanished";
            report.detailedText.text = "Built a tower on level 3 and it disappeared.";

            report.CreateFile();

            // WaitAsync caps the wait at 20 seconds, matching the server's own deadline, so a hung
            // send fails the fact instead of blocking it.
            string mail = await received.WaitAsync(TimeSpan.FromSeconds(20));
            Assert.Contains("Subject: Tower vanished", mail);
            Assert.Contains("Built a tower on level 3 and it disappeared.", mail);
            string file = File.ReadAllText(Path.Combine(DataPath, "logfile.txt"));
            Assert.Contains("Device Model: Stand-in device", file);
            Assert.Contains("Summary: Tower vanished", file);
            // The whole written file must appear inside the decoded attachment, so the file and
            // the mail carry the same report.
            Assert.Contains(file, AttachmentText(mail));
        }
        finally
        {
            ServicePointManager.ServerCertificateValidationCallback = previous;
#pragma warning restore SYSLIB0014
            listener.Stop();
        }
    }

    /// <summary>
    /// A second configurer must not replace the reporting client, and the monitor sends one report
    /// per long stretch of slow frames.
    /// </summary>
    [Fact]
    public void CloudReportingIsConfiguredOnceAndTheMonitorReportsLongSlowStretches()
    {
        // CurrentClient is static, so it is cleared through reflection to keep a client made by an
        // earlier fact from passing the NotNull check.
        typeof(UnityBugReporting).GetProperty("CurrentClient").SetValue(null, null);
        Spawn<BugReportingConfigureOnly>("Reporting");
        // One frame lets the configurer run and create the client.
        PlayerHost.Frame();
        BugReportClient client = UnityBugReporting.CurrentClient;
        Assert.NotNull(client);
        // The Same check below shows this second configurer left the first client in place.
        Spawn<BugReportingConfigureOnly>("Reporting2");
        Spawn<FramerateMonitor>("Monitor", m => m.Summary = "Low frame rate");

        // 80 frames of 0.125 s make 10 s of slow frames, and no report has gone out yet.
        PlayerHost.Frames(80, 0.125f);
        Assert.Empty(client.SentReports);
        // The 81st slow frame, at 10.125 s, sends exactly one report carrying the monitor's
        // Summary.
        PlayerHost.Frame(0.125f);
        Assert.Same(client, UnityBugReporting.CurrentClient);
        Assert.Equal("Low frame rate", Assert.Single(client.SentReports).Summary);

        // 79 slow frames, then one at 1/60 s: the fast frame breaks the stretch, so the following
        // 80 slow frames send nothing and only the 81st after it sends the second report.
        PlayerHost.Frames(79, 0.125f);
        PlayerHost.Frame(1f / 60f);
        PlayerHost.Frames(80, 0.125f);
        Assert.Single(client.SentReports);
        PlayerHost.Frame(0.125f);
        Assert.Equal(2, client.SentReports.Count);
    }

    /// <summary>
    /// On a freshly booted profile, typing a level and pressing Return logs True for level 1 and
    /// False for level 2.
    /// </summary>
    [Fact]
    public void DevTestingReturnLogsWhetherTheTypedLevelIsUnlocked()
    {
        BootGame();
        InputField field = new GameObject("LevelField").AddComponent<InputField>();
        Spawn<DevTesting>("DevTesting", d => Set(d, "inputField", field));
        PlayerHost.Frame();

        var shown = new List<string>();
        foreach (string level in new[] { "1", "2" })
        {
            field.text = level;
            // Cleared per level so Assert.Single sees only this press's True or False line.
            log.Clear();
            Input.PressKey(KeyCode.Return);
            PlayerHost.Frame();
            // Single also fails if one press logs both values or neither.
            shown.Add(Assert.Single(log, l => l == "True" || l == "False"));
        }
        Assert.Equal(new[] { "True", "False" }, shown);
    }

    // The main menu's save object with the scene references its Load fills.
    static mySave MenuSave()
    {
        var gui = new GameObject("Gui");
        // Made inactive before the updater is added, so the updater does not wake in these facts;
        // all four text fields share one Text component.
        gui.SetActive(false);
        var updater = gui.AddComponent<PlayerProfileGuiUpdater>();
        updater.reinforceText = updater.energyText = updater.creditsText = updater.pirateCoinsText = gui.AddComponent<Text>();
        // The setup callback gives the save its SkinUnlocker and updater before the save is used.
        return Spawn<mySave>("Save", s => { s.skinUnlocker = s.gameObject.AddComponent<SkinUnlocker>(); s.Updater = updater; });
    }

    static DevTesting MenuDevTesting()
    {
        // A menu-mode DevTesting whose private fields are set through reflection: an input field,
        // devTestingActive switched on, and the three status Texts.
        return Spawn<DevTesting>("DevTesting", d =>
        {
            Set(d, "inputField", new GameObject("Field").AddComponent<InputField>());
            Set(d, "devTestingActive", true);
            d.Menu = true;
            foreach (string text in new[] { "text", "text2", "text3" }) Set(d, text, new GameObject(text).AddComponent<Text>());
        });
    }

    /// <summary>
    /// The card commands work through mySave, so each check rebuilds the save after
    /// PlayerHost.Reset rather than reading the live objects.
    /// </summary>
    [Fact]
    public void DevTestingCardCommandsSaveAndResetTheHeroCards()
    {
        MenuSave();
        DevTesting dev = MenuDevTesting();
        PlayerHost.Frame();
        // text3 is hidden once the first frame has run.
        Assert.False(Get<Text>(dev, "text3").gameObject.activeSelf);

        // After two F1 presses and one F5 press, each in its own frame, the live larryCards reads
        // 0, yet the reload below finds 100 Scarlett and 100 Larry cards saved.
        Input.PressKey(KeyCode.F1); PlayerHost.Frame();
        Input.PressKey(KeyCode.F1); PlayerHost.Frame();
        Input.PressKey(KeyCode.F5); PlayerHost.Frame();
        Assert.Equal(0, dev.larryCards);
        // Reset discards the scene objects, so the fresh MenuSave sees only what reached the saved
        // profile.
        PlayerHost.Reset();
        mySave reloaded = MenuSave();
        Assert.Equal(100, reloaded.ScarlettCardsOwned);
        Assert.Equal(100, reloaded.LarryCardsOwned);

        MenuDevTesting();
        // RagnarLevel is raised on the save so that the Space+N reset can be seen bringing it back
        // to 1.
        reloaded.RagnarLevel = 3;
        // Space and N are pressed together in one frame.
        Input.PressKey(KeyCode.Space); Input.PressKey(KeyCode.N); PlayerHost.Frame();
        PlayerHost.Reset();
        reloaded = MenuSave();
        Assert.Equal(0, reloaded.ScarlettCardsOwned);
        Assert.Equal(1, reloaded.RagnarLevel);
        // No exception may be logged anywhere along the command path.
        Assert.DoesNotContain(log, l => l.Contains("Exception"));
    }

    /// <summary>
    /// CheckAssertions with no argument checks every active assertion, and with a GameObject only
    /// that object's; each component counts its checks and keeps a failure flag.
    /// </summary>
    [Fact]
    public void AssertionsCountChecksAndFlagTheFailedComparison()
    {
        var target = new GameObject("Target");
        var other = new GameObject("Other");
        var isActive = ScriptableObject.CreateInstance<BoolComparer>();
        isActive.thisPropertyPath = "activeSelf";
        // isActive compares target.activeSelf with the constant true, which holds in both passes.
        isActive.compareToType = ComparerBase.CompareToType.CompareToConstantValue;
        isActive.constantValueGeneric = true;
        var samePlace = ScriptableObject.CreateInstance<GeneralComparer>();
        // samePlace compares the two objects' positions, both at the origin until Other moves.
        samePlace.thisPropertyPath = samePlace.otherPropertyPath = "Transform.position";
        samePlace.other = other;
        var activeCheck = target.AddComponent<AssertionComponent>();
        activeCheck.Action = isActive;
        var placeCheck = target.AddComponent<AssertionComponent>();
        placeCheck.Action = samePlace;
        var hidden = new GameObject("Hidden");
        hidden.AddComponent<AssertionComponent>().Action = ScriptableObject.CreateInstance<BoolComparer>();
        // Deactivated after its component is added, so neither pass checks it and its count stays
        // 0.
        hidden.SetActive(false);

        Assertions.CheckAssertions();
        other.transform.position = new Vector3(1f, 0f, 0f);
        // Other now sits at (1,0,0) while Target stays at the origin, so only samePlace fails in
        // this second pass, and the failure is logged once.
        Assertions.CheckAssertions(target);

        Assert.Equal(2, activeCheck.checksPerformed);
        Assert.False(activeCheck.hasFailed);
        Assert.Equal(2, placeCheck.checksPerformed);
        Assert.True(placeCheck.hasFailed);
        Assert.Equal(0, hidden.GetComponent<AssertionComponent>().checksPerformed);
        Assert.Single(log, l => l.StartsWith("Assertion failed: GeneralComparer on Target"));
    }

    /// <summary>
    /// DebugCurve fills a LineRenderer through start, peak and end; MaterialTesting paints a
    /// texture that the C key advances; ConventionIdentifyForRemoval logs a request to delete its
    /// object.
    /// </summary>
    [Fact]
    public void DebugComponentsDrawTheArcScrollTheTextureAndAskForRemoval()
    {
        GameObject start = new GameObject("Start"), peak = new GameObject("Peak"), end = new GameObject("End");
        peak.transform.position = new Vector3(5f, 4f, 0f);
        end.transform.position = new Vector3(10f, 0f, 0f);
        var curve = Spawn<DebugCurve>("Curve", c => { c.numberOfPoints = 5; c.startPosition = start; c.peakPosition = peak; c.endPosition = end; c.isOn = true; });
        var quad = new GameObject("Quad", typeof(MeshRenderer));
        // Inactive while MaterialTesting is added, so resolution is already 4 when the component
        // wakes.
        quad.SetActive(false);
        quad.AddComponent<MaterialTesting>().resolution = 4;
        quad.SetActive(true);
        new GameObject("Marker").AddComponent<ConventionIdentifyForRemoval>();
        PlayerHost.Frame();

        LineRenderer line = curve.GetComponent<LineRenderer>();
        Assert.Equal(5, line.positionCount);
        Assert.Equal(4f, line.GetPosition(2).x, 3);
        Assert.Equal(1.92f, line.GetPosition(2).y, 3);
        Assert.Contains(log, l => l.StartsWith("Delete gameobject carrying this script"));

        var texture = (Texture2D)quad.GetComponent<MeshRenderer>().material.mainTexture;
        Assert.Equal(new Color(0f, 0f, 1f), texture.GetPixel(1, 1));
        // Each C press takes effect over time: 0.06 s after the first, the blue has reached (2,2)
        // and (1,1) has paled to (0.75,0.75,1); 0.5 s after the second, blue is at (3,3).
        Input.PressKey(KeyCode.C);
        PlayerHost.Seconds(0.06f);
        Assert.Equal(new Color(0f, 0f, 1f), texture.GetPixel(2, 2));
        Assert.Equal(new Color(0.75f, 0.75f, 1f), texture.GetPixel(1, 1));
        Input.PressKey(KeyCode.C);
        PlayerHost.Seconds(0.5f);
        Assert.Equal(new Color(0f, 0f, 1f), texture.GetPixel(3, 3));
    }

    /// <summary>
    /// Both helpers are added while their objects are inactive, so the tracked element and flags
    /// are set before either helper first sizes anything.
    /// </summary>
    [Fact]
    public void LayoutHelpersFollowTheSizeOfTheElementTheyTrack()
    {
        var panel = new GameObject("Panel", typeof(RectTransform));
        var label = Rect("Label", panel.transform, new Vector2(120f, 40f));
        panel.SetActive(false);
        var resize = panel.AddComponent<ResizeToElement>();
        Set(resize, "elementToResizeTo", label.transform);
        Set(resize, "resizeToWidth", true);
        panel.SetActive(true);
        var panelRect = (RectTransform)panel.transform;
        // Only the width follows the label's 120; the height keeps the 100 of a new
        // RectTransform's default size.
        Assert.Equal(new Vector2(120f, 100f), panelRect.sizeDelta);

        var screen = Rect("Screen", null, new Vector2(400f, 100f));
        var row = Rect("Row", screen.transform, Vector2.zero);
        ((RectTransform)row.transform).anchorMin = Vector2.zero;
        ((RectTransform)row.transform).anchorMax = Vector2.one;
        // The row stretches over the 400-wide screen, and padding of 10 on each side leaves 400 −
        // 20 = 380 for the cell.
        row.AddComponent<HorizontalLayoutGroup>().padding = new RectOffset(10, 10, 0, 0);
        var cell = Rect("Cell", row.transform, Vector2.zero);
        cell.SetActive(false);
        var sizes = cell.AddComponent<LayoutElementSetSizesToParent>();
        sizes.SetWidth = sizes.SetHeight = sizes.FixedAspectRatio = true;
        cell.SetActive(true);
        // With SetWidth, SetHeight and FixedAspectRatio, the cell prefers 380 by 380, its height
        // matching its width.
        Assert.Equal(380f, sizes.preferredWidth);
        Assert.Equal(380f, sizes.preferredHeight);

        ((RectTransform)label.transform).sizeDelta = new Vector2(150f, 40f);
        // Changed before any frame has run, the panel still reads 120, so the first change is
        // picked up only after a frame.
        Assert.Equal(120f, panelRect.sizeDelta.x);
        PlayerHost.Frame();
        ((RectTransform)label.transform).sizeDelta = new Vector2(200f, 40f);
        ((RectTransform)screen.transform).sizeDelta = new Vector2(500f, 100f);
        // After that frame, changes show at once: the panel takes the label's 200, and widening
        // the screen to 500 gives the cell a minimum width of 500 − 20 = 480.
        Assert.Equal(200f, panelRect.sizeDelta.x);
        Assert.Equal(480f, sizes.minWidth);
    }

    /// <summary>
    /// ContentSizeLimiter sizes its content to hold at most a given number of layout elements per
    /// axis and lets the ScrollRect scroll only along an axis that overflows.
    /// </summary>
    [Fact]
    public void ContentSizeLimiterFitsTheContentToTheAllowedElementsAndScrollsTheRest()
    {
        var content = new GameObject("Content", typeof(RectTransform));
        var group = content.AddComponent<HorizontalLayoutGroup>();
        group.spacing = 10f;
        for (int i = 0; i < 5; i++)
        {
            var item = Rect("Item" + i, content.transform, Vector2.zero).AddComponent<LayoutElement>();
            item.preferredWidth = 100f;
            item.preferredHeight = 50f;
        }
        var scroll = new GameObject("Scroll", typeof(RectTransform)).AddComponent<ScrollRect>();
        // Set to 0.6 so that the reset to 0 below is visible.
        scroll.verticalNormalizedPosition = 0.6f;
        // Inactive while the limiter's private fields are set through reflection, so it first runs
        // with all of them in place.
        content.SetActive(false);
        var limiter = content.AddComponent<ContentSizeLimiter>();
        Set(limiter, "layoutGroup", group);
        Set(limiter, "scrollRect", scroll);
        Set(limiter, "maxHorizontalLayoutElementsToFit", 3);
        Set(limiter, "maxVerticalLayoutElementsToFit", 1);
        content.SetActive(true);
        PlayerHost.Frame();

        var rect = (RectTransform)content.transform;
        // Three of the five 100-wide items plus two 10 gaps give 3 × 100 + 2 × 10 = 320, and one
        // 50-high row gives 50; five items overflow three, so horizontal scrolling is on, while
        // the single row fits, so vertical is off.
        Assert.Equal(new Vector2(320f, 50f), rect.sizeDelta);
        Assert.True(scroll.horizontal);
        Assert.False(scroll.vertical);
        Assert.Equal(0f, scroll.verticalNormalizedPosition);

        // Asking for zero still sizes the content to one item, 100 by 50.
        limiter.RefitContent(0, 0);
        PlayerHost.Frame();
        Assert.Equal(new Vector2(100f, 50f), rect.sizeDelta);
        // Six are allowed but only five exist, so 5 × 100 + 4 × 10 = 540, everything fits, and
        // horizontal scrolling turns off.
        limiter.RefitContent(6, 1);
        PlayerHost.Frame();
        Assert.Equal(540f, rect.sizeDelta.x);
        Assert.False(scroll.horizontal);
    }

    /// <summary>
    /// ScrollRectFixed drops the position set before it wakes, and zeroes its velocity once the
    /// speed falls below speedToStopAt.
    /// </summary>
    [Fact]
    public void ScrollRectFixedStartsAtTheOriginAndHaltsSlowDrift()
    {
        var view = new GameObject("View", typeof(RectTransform));
        var content = Rect("Content", view.transform, new Vector2(800f, 100f));
        view.SetActive(false);
        var scroll = view.AddComponent<ScrollRectFixed>();
        scroll.content = (RectTransform)content.transform;
        scroll.horizontalNormalizedPosition = 0.7f;
        scroll.speedToStopAt = 50f;
        view.SetActive(true);
        // The 0.7 set while inactive is replaced by 0 on enable.
        Assert.Equal(0f, scroll.horizontalNormalizedPosition);

        scroll.velocity = new Vector2(100f, 0f);
        // After 5 frames the drift is still above the threshold of 50 and has moved the content by
        // more than 5.
        PlayerHost.Frames(5);
        Assert.True(scroll.velocity.x > 50f);
        Assert.True(content.transform.localPosition.x > 5f);
        PlayerHost.Frames(25);
        // Within 25 more frames the speed has fallen below 50 and is forced to exactly zero
        // instead of decaying on.
        Assert.Equal(Vector2.zero, scroll.velocity);
    }

    /// <summary>
    /// The button copies its sprite and order into the SpriteRenderer and tints it from its colour
    /// block as its state changes.
    /// </summary>
    [Fact]
    public void SpriteRendererButtonTintsItsSpriteThroughPressSelectionAndDisable()
    {
        // An EventSystem must exist so EventSystem.current can back the pointer event.
        new GameObject("EventSystem").AddComponent<EventSystem>();
        var sprite = new Sprite();
        var button = Spawn<SpriteRendererButton>("Button", b => { b.defaultSprite = sprite; b.orderInLayer = 5; });
        SpriteRenderer renderer = button.GetComponent<SpriteRenderer>();
        Assert.Same(sprite, renderer.sprite);
        Assert.Equal(5, renderer.sortingOrder);
        Assert.Equal(Color.white, renderer.color);

        var pointer = new PointerEventData(EventSystem.current);
        button.OnPointerDown(pointer);
        Assert.Equal(button.colors.pressedColor, renderer.color);
        // Releasing gives the highlighted colour rather than the normal one, since the pointer is
        // never reported as leaving.
        button.OnPointerUp(pointer);
        Assert.Equal(button.colors.highlightedColor, renderer.color);
        // Disabling alone switches to the disabled colour, with no event sent.
        button.interactable = false;
        Assert.Equal(button.colors.disabledColor, renderer.color);
    }

    /// <summary>
    /// BootGame supplies the scene with its tagged main camera and loaded profile before the
    /// helpers are made.
    /// </summary>
    [Fact]
    public void SceneHelpersPlaceSortShowAndTintTheirObjects()
    {
        BootGame();
        var ui = new GameObject("TowerInterface");
        var spot = Spawn<WorldToScreen>("BuildSpot", w => { w.transform.position = new Vector3(0f, -2f, 10f); w.tInterface = ui; });
        var sorted = new GameObject("Sorted", typeof(SpriteRenderer));
        sorted.AddComponent<RendererSortingLayer>().SortLayer = 7;
        var faded = new GameObject("Faded", typeof(SpriteRenderer));
        faded.AddComponent(typeof(GameGlobals).Assembly.GetType("FadeIn")); // FadeIn is internal to the game
        var card = new GameObject("Card").AddComponent<SetActiveText>();
        // The card holds an Image child and an inactive Text child, and ActivateCardText must turn
        // on the Text one.
        new GameObject("Image").transform.SetParent(card.transform);
        var cardText = new GameObject("Text");
        cardText.transform.SetParent(card.transform);
        cardText.SetActive(false);
        var white = Shader.Find("White");
        // ChangeColor swaps the unit's material to the White shader, and 0.15 s later it is back
        // on the mobile unlit shader.
        var shade = Spawn<ShadeWhitening>("Unit", s => { s.gameObject.AddComponent<SkinnedMeshRenderer>(); s.whiteShader = white; });
        PlayerHost.Frame();

        Assert.Equal(new Vector3(960f, 540f, 10f), ui.transform.position);
        Assert.Equal(7, sorted.GetComponent<Renderer>().sortingOrder);
        Assert.Equal(2, sorted.GetComponent<Renderer>().sortingLayerID);
        // After one frame the fade-in has brought the sprite to half opacity.
        Assert.Equal(0.5f, faded.GetComponent<SpriteRenderer>().color.a);
        card.ActivateCardText();
        Assert.True(cardText.activeSelf);

        // The instance material is fetched before ChangeColor, so the same Material is checked
        // before and after the swap.
        Material material = shade.GetComponent<SkinnedMeshRenderer>().material;
        shade.ChangeColor();
        Assert.Same(white, material.shader);
        PlayerHost.Seconds(0.15f);
        Assert.Equal("Mobile/Unlit (Supports Lightmap)", material.shader.name);
    }

    /// <summary>
    /// TriggerCheck follows its target's screen position and lists only overlapping colliders
    /// tagged UI_Collider.
    /// </summary>
    [Fact]
    public void TriggerCheckListsTheTaggedCollidersUnderItsTarget()
    {
        var cam = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        var target = new GameObject("Target");
        target.transform.position = new Vector3(0f, 0f, 10f);
        var check = Spawn<TriggerCheck>("Check", t =>
        {
            // The list is supplied here, and the trigger sphere on the check is what reports
            // overlaps into it.
            t.touchingCollider = new List<Collider>();
            t.gameObject.AddComponent<SphereCollider>().isTrigger = true;
            Set(t, "targetObject", target);
        });
        // Both colliders sit where the check ends up, but only the tagged one may be listed.
        GameObject tagged = new GameObject("Button") { tag = "UI_Collider" }, plain = new GameObject("Plain");
        foreach (GameObject go in new[] { tagged, plain })
        {
            go.AddComponent<SphereCollider>();
            go.transform.position = new Vector3(960f, 540f, 0f);
        }

        PlayerHost.Frames(2);
        Assert.Equal(new Vector3(960f, 540f, 0f), check.transform.position);
        Assert.Equal(new[] { tagged.GetComponent<Collider>() }, check.touchingCollider);
        // Moving the tagged collider far off must drop it from the list within two frames.
        tagged.transform.position = new Vector3(0f, 0f, 500f);
        PlayerHost.Frames(2);
        Assert.Empty(check.touchingCollider);
    }

    /// <summary>
    /// Spawned effects must return to the pool when their timers run out, and a later spawn must
    /// reuse the pooled object.
    /// </summary>
    [Fact]
    public void PooledEffectsDespawnOnTheirTimers()
    {
        var prefab = new GameObject("Explosion");
        // The prefab is inactive so AutoDestruct never starts on the template itself; the spawned
        // copy is activated by hand.
        prefab.SetActive(false);
        var auto = prefab.AddComponent<AutoDestruct>();
        auto.destructTime = 1f;
        auto.onStart = true;
        GameObject blast = PoolingManager.spawn(prefab, Vector3.zero, Quaternion.identity);
        blast.SetActive(true);
        var smokePrefab = new GameObject("Smoke");
        smokePrefab.SetActive(false);
        smokePrefab.AddComponent<DestroyVFX>().destroyAfterTime = 2f;
        GameObject smoke = PoolingManager.spawn(smokePrefab, Vector3.zero, Quaternion.identity);
        smoke.SetActive(true);
        var sub = new GameObject("Sparks");
        var decal = new GameObject("Decal", typeof(SpriteRenderer));
        decal.GetComponent<SpriteRenderer>().sharedMaterial = new Material(Shader.Find("Sprites/Default"));
        var crater = Spawn<VFXDestroy>("Crater", v =>
        {
            v.waitTime = 3f; v.shouldFade = true; v.fadeSpeed = 0.5f; v.decal = decal;
            v.shouldSpawnSubs = true; v.subEmitters = new List<GameObject> { sub };
            v.transform.position = new Vector3(4f, 0f, 0f);
        });

        // At 0.9 s the 1 s timer has not run out, and the decal has partly faded.
        PlayerHost.Seconds(0.9f);
        Assert.True(blast.activeSelf);
        Assert.InRange(decal.GetComponent<SpriteRenderer>().sharedMaterial.GetColor("_Color").a, 0.7f, 0.75f);
        // At 1.1 s the blast is back in the pool; spawning again returns that same object, active,
        // and restarts its 1 s timer.
        PlayerHost.Seconds(0.2f);
        Assert.False(blast.activeSelf);
        Assert.Same(blast, PoolingManager.spawn(prefab, Vector3.one, Quaternion.identity));
        Assert.True(blast.activeSelf);
        Assert.True(smoke.activeSelf);
        // At 2.2 s the smoke's 2 s timer has expired, and the respawned blast, 1.1 s into its
        // second run, is gone again.
        PlayerHost.Seconds(1.1f);
        Assert.False(smoke.activeSelf);
        Assert.False(blast.activeSelf);
        // At 3.2 s the crater's 3 s wait is over: it is destroyed, and a copy of its sub emitter
        // stands at its position (4,0,0).
        PlayerHost.Seconds(1f);
        // crater == null uses Unity's overloaded comparison, which is true for a destroyed object.
        Assert.True(crater == null);
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<Transform>(), t => t.name == "Sparks(Clone)" && t.position == new Vector3(4f, 0f, 0f));
    }

    /// <summary>
    /// Each effect helper is created, then frames are run and the props' positions, rotations,
    /// materials and play state are checked.
    /// </summary>
    [Fact]
    public void EffectHelpersPlayAndMoveTheirProps()
    {
        var stomp = new GameObject("Stomp").AddComponent<ParticleSystem>();
        stomp.gameObject.SetActive(false);
        var unitVfx = new GameObject("Unit").AddComponent<UnitVFX>();
        unitVfx.m_stomp = stomp;
        // Activating the stomp must both enable the inactive particle object and start it playing.
        unitVfx.ActivateVFXStomp();
        Assert.True(stomp.gameObject.activeSelf && stomp.isPlaying);

        var iceHand = new GameObject("IceHand");
        iceHand.SetActive(false);
        var mage = new GameObject("Mage", typeof(Animator));
        mage.AddComponent<VFXLink>().VFX_IceHand = iceHand;
        var state = ScriptableObject.CreateInstance<VFXOnAnimation>();
        // The state callbacks are called directly with a default state info and layer 0, and act
        // on the ice hand linked through the Animator's VFXLink.
        state.OnStateEnter(mage.GetComponent<Animator>(), default, 0);
        Assert.True(iceHand.activeSelf);
        state.OnStateExit(mage.GetComponent<Animator>(), default, 0);
        Assert.False(iceHand.activeSelf);

        var drop = Spawn<VFX_ProjectileMover>("Drop", d => d.transform.position = new Vector3(1f, 0f, 0f));
        var spinner = Spawn<Rotator>("Spinner", r => { Set(r, "speed", 1f); Set(r, "clockwise", true); });
        var hound = new GameObject("Hound");
        hound.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        var follower = Spawn<WarhoundRotator>("Follower", w => Set(w, "hound", hound));
        var water = new GameObject("Water", typeof(MeshRenderer));
        water.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Water"));
        water.AddComponent<ScrollingUVs_Layers>().uvAnimationRate = new Vector2(0.5f, 0f);
        var lava = new GameObject("Lava", typeof(MeshRenderer)).AddComponent<LoopExplosion>();
        lava.loopduration = 1f;
        var glow = new Material(Shader.Find("Glow"));
        var lavaRoot = new GameObject("LavaRoot");
        for (int i = 0; i < 2; i++) new GameObject("Particles" + i, typeof(ParticleSystemRenderer)).transform.SetParent(lavaRoot.transform);
        lavaRoot.AddComponent<LavaParticle>().lavaMatGlow = glow;

        var sparks = new GameObject("Sparks", typeof(ParticleSystem));
        sparks.AddComponent<ParticaleAnimator>();
        sparks.GetComponent<ParticleSystem>().Play();

        PlayerHost.Frames(15);
        // Vector3Near allows for float error in the channel factor read back from the material.
        Assert.Equal(new Vector3(1f, 0f, 0f), (Vector3)lava.GetComponent<Renderer>().material.GetVector("_ChannelFactor"), new Vector3Near());
        // Every particle renderer under the lava root must share the glow material itself, not a
        // copy.
        Assert.All(lavaRoot.GetComponentsInChildren<ParticleSystemRenderer>(), r => Assert.Same(glow, r.sharedMaterial));
        PlayerHost.Frames(15);
        // After 30 frames the drop is 10 up and has not moved sideways; after 70 frames it is back
        // at 0.
        Assert.Equal(10f, drop.transform.position.y, 3);
        Assert.Equal(1f, drop.transform.position.x, 3);
        Assert.Equal(30f, spinner.transform.eulerAngles.z, 2);
        // The follower has taken up the hound's 90° yaw.
        Assert.Equal(90f, follower.transform.eulerAngles.y, 2);
        Assert.Equal(0.25f, water.GetComponent<Renderer>().sharedMaterial.GetTextureOffset("_MainTex").x, 3);
        PlayerHost.Frames(40);
        Assert.Equal(0f, drop.transform.position.y, 3);
        Assert.True(sparks.GetComponent<ParticleSystem>().isPlaying);
        // With the time scale at zero, the playing sparks are expected to stop within one frame.
        Time.timeScale = 0f;
        PlayerHost.Frame();
        Assert.False(sparks.GetComponent<ParticleSystem>().isPlaying);

        // A 2 by 1 box pivoted at (1, 0.5) spans −1..1 and −0.5..0.5 around its origin, vertices
        // running bottom-left, top-left, top-right, bottom-right.
        Mesh box = MeshUtil.createBox(new Vector2(2f, 1f), new Vector2(1f, 0.5f), new Rect(0f, 0f, 0.5f, 0.25f));
        Assert.Equal(new[] { new Vector3(-1f, -0.5f, 0f), new Vector3(-1f, 0.5f, 0f), new Vector3(1f, 0.5f, 0f), new Vector3(1f, -0.5f, 0f) }, box.vertices);
        // The expected uvs measure the rect from the top: a 0.25-high rect maps the bottom to v =
        // 1 − 0.25 = 0.75 and the top to 1, and u runs from 0 to 0.5.
        Assert.Equal(new Vector2(0f, 0.75f), box.uv[0]);
        Assert.Equal(new Vector2(0.5f, 1f), box.uv[2]);
    }

    // A unit object, inactive until the caller has set its fields, with a model child holding the animator.
    static T Unit<T>(string name, out GameObject model) where T : UnitBase
    {
        var go = new GameObject(name);
        go.SetActive(false);
        go.AddComponent<SplineTool.FollowSpline>();
        model = new GameObject(name + "Model", typeof(Animator));
        model.transform.SetParent(go.transform);
        T unit = go.AddComponent<T>();
        // Only modelObject is set here; callers set the remaining fields and then activate the
        // object.
        unit.modelObject = model;
        return unit;
    }

    /// <summary>
    /// ExtraModel mirrors its unit's state onto a second Animator, AnimationEvents on a model acts
    /// on the unit above it, and transparencyScript hides its unit's props when a trigger is left
    /// and shows them when it is entered.
    /// </summary>
    [Fact]
    public void UnitModelHelpersFollowTheirUnit()
    {
        EnemyAI enemy = Unit<EnemyAI>("Enemy", out _);
        var extraAnimator = new GameObject("ExtraModel").AddComponent<Animator>();
        Spawn<ExtraModel>("Extra", e => { e.prefabObject = enemy.gameObject; e.modelObject = extraAnimator.gameObject; });
        Assert.True(extraAnimator.GetBool("Walk"));
        // The enemy is activated only after the ExtraModel is set up and a frame has run.
        PlayerHost.Frame();
        enemy.gameObject.SetActive(true);
        enemy.SetStateEngagedInMelee();
        Assert.True(extraAnimator.GetBool("AttackMelee"));

        UnitBase hero = Unit<UnitBase>("Hero", out GameObject heroModel);
        var events = heroModel.AddComponent<AnimationEvents>();
        hero.gameObject.SetActive(true);
        events.DoesDamage();
        Assert.True(hero.readyToHitMelee && hero.readyToShoot);

        transparencyScript ghost = Unit<transparencyScript>("Ghost", out GameObject ghostModel);
        ghost.weapons = new GameObject("Weapons");
        ghost.shadow = new GameObject("Shadow");
        ghost.skinny = ghost.gameObject.AddComponent<SkinnedMeshRenderer>();
        ghost.gameObject.SetActive(true);
        var passer = new GameObject("Passer").AddComponent<SphereCollider>();
        // SendMessage calls the unit's trigger handlers directly, so no physics contact is needed.
        ghost.SendMessage("OnTriggerExit", passer);
        Assert.False(ghost.weapons.activeSelf || ghost.shadow.activeSelf);
        Assert.Equal(1f, ghost.disolve);
        Assert.True(ghostModel.GetComponent<Animator>().GetBool("Fade"));
        ghost.SendMessage("OnTriggerEnter", passer);
        Assert.True(ghost.weapons.activeSelf && ghost.shadow.activeSelf);
        Assert.True(ghostModel.GetComponent<Animator>().GetBool("Appear"));
        ghost.LooseDisolve();
        // LooseDisolve copies the current disolve value into the skinned renderer's material.
        Assert.Equal(ghost.disolve, ghost.skinny.material.GetFloat("_DisolveAmmount"));
    }

    // The inspector draws an upgrade's tiers each pass; a value typed into a field is written into that tier's array.
    [Fact]
    public void UpgradeDrawersShowEachTiersFieldsAndWriteTheTypedValueBack()
    {
        // Two tiers, and the drawer emits one row per tier.
        var upgrade = new UpgradeWithInt { maxTier = 2, amountPrTier = new[] { 1, 2 }, pricePrTier = new[] { 100, 200 } };
        EditorGUILayout.Clear();
        // Type presets the text for the field at a zero-based index in draw order: fields 0 and 1
        // are tier 1's Value and Price, so index 2 is tier 2's Value.
        EditorGUILayout.Type(2, "5");
        new UpgradeWithIntEditor().CreateGUI(upgrade);
        Assert.Equal(new[] { "Value [1] Price [100]", "Value [5] Price [200]" }, EditorGUILayout.Rows);
        // The typed 5 lands in amountPrTier[1], and the prices are untouched.
        Assert.Equal(new[] { 1, 5 }, upgrade.amountPrTier);
        Assert.Equal(new[] { 100, 200 }, upgrade.pricePrTier);

        var explosive = new BKUp_ExplosiveDesign();
        EditorGUILayout.Clear();
        // Index 1 is the first row's second field, ResetTime, so 2.5 goes to resetTimePrTier[0].
        EditorGUILayout.Type(1, "2.5");
        new ExplosiveDesignEditor().CreateGUI(explosive);
        // A new BKUp_ExplosiveDesign draws 15 rows, the first holding Max Count and ResetTime, the
        // last DoT amount and Price.
        Assert.Equal(15, EditorGUILayout.Rows.Count);
        Assert.Equal("Max Count [0] ResetTime [2.5]", EditorGUILayout.Rows[0]);
        Assert.Equal("DoT amount [0] Price [0]", EditorGUILayout.Rows[14]);
        Assert.Equal(2.5f, explosive.resetTimePrTier[0]);
    }

    /// <summary>
    /// Treats two vectors as equal when they lie within 1e-3 of each other, for values read back
    /// through floats.
    /// </summary>
    class Vector3Near : IEqualityComparer<Vector3>
    {
        public bool Equals(Vector3 a, Vector3 b) { return (a - b).magnitude < 1e-3f; }
        /// <summary>
        /// A constant hash sends every pair on to Equals, so near-equal vectors are never split by
        /// differing hashes.
        /// </summary>
        public int GetHashCode(Vector3 v) { return 0; }
    }

    // The base64 body of the mail's attachment part (after its headers' blank line), decoded.
    static string AttachmentText(string mail)
    {
        // The mail holds \n-only lines, as ServeOneMail stores them.
        string[] lines = mail.Split('\n');
        int i = Array.FindIndex(lines, l => l.StartsWith("Content-Disposition: attachment", StringComparison.OrdinalIgnoreCase));
        Assert.True(i >= 0, "the mail has an attachment");
        while (lines[i] != "") i++;
        // After the headers' first empty line, the base64 lines run up to the next MIME boundary,
        // which starts with --.
        var base64 = new StringBuilder();
        while (!lines[++i].StartsWith("--")) base64.Append(lines[i]);
        return Encoding.UTF8.GetString(Convert.FromBase64String(base64.ToString()));
    }
}
