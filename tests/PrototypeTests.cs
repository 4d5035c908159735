/*
 * Exercises the reusable layer without the game: each test builds the objects it needs under new
 * canvases in the empty Loader scene, then drives them with console commands and checks printed
 * lines, component state and the static managers. Canvases are often created inactive and switched
 * on only after fields are assigned, so their components wake the way they would in a loaded
 * scene. The constructor clears audio and turns every setting on. Tests that change pause,
 * vibration, events or registered loadables put them back before they end, because all of these
 * are static and shared with later tests.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Prototype;
using Prototype.Audio;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The reusable layer (src/Prototype), one test a job, each built as a caller builds it in an empty scene.
/// </summary>
public class PrototypeTests : GameTest
{
    static PrototypeTests()
    {
        // Loader is registered with an empty builder, so loading it gives a scene with nothing in
        // it.
        SceneManager.Register(Scenes.Loader.ToString(), () => { });
    }

    // Each test starts in an empty scene, with nothing playing and the settings on.
    public PrototypeTests() : base(loadGame: false)
    {
        // The base is told not to load the game scene; this scene replaces it.
        SceneManager.LoadScene(Scenes.Loader.ToString());
        // Every stream group is released, so no stream from an earlier test is still playing when
        // the next one starts.
        foreach (StreamGroup group in Enum.GetValues<StreamGroup>()) AudioController.GetGroup(group).Release();
        GameSettings.EnableMusic(true);
        GameSettings.EnableSounds(true);
        GameSettings.EnableVibro(true);
    }

    [Fact]
    public void AudioPlaysByNameInGroupsStopsQueuesWaitsFadesAndPausesWithTheGame()
    {
        AudioController.PlaySound("tick", StreamGroup.FX, 0.5f);
        AudioSource tick = Source("tick");
        // The requested 0.5 comes out as 0.4, a factor of 0.8. The next test gets the same result
        // by setting the FX group's volume to 0.8.
        Assert.Equal(0.4f, tick.volume, 3);
        Assert.True(AudioController.IsSoundPlaying("tick"));
        AudioController.StopSound("tick");
        Assert.False(AudioController.IsSoundPlaying("tick") || tick.isPlaying);
        int sources = FindAll<AudioSource>().Count;
        AudioController.PlaySound("bell");
        // The bell adds no AudioSource, so it plays on a source that is already there.
        Assert.Equal(sources, FindAll<AudioSource>().Count);

        AudioController.PlayMusic("TestBackground");
        // A second PlayMusic stops the first, and the new music reaches volume 0.8 after 1.5 s.
        AudioController.PlayMusic("bell");
        Assert.False(AudioController.IsSoundPlaying("TestBackground"));
        Assert.Contains("'bell' plays on [MUSIC] AudioSources (loop)", Output);
        Run("wait 1.5");
        AudioSource music = Source("bell");
        Assert.True(music.isPlaying);
        Assert.Equal(0.8f, music.volume, 3);

        // The builder chain ends in the stream itself. Starting it on the MUSIC group stops the
        // bell music that was playing there.
        AudioStream stream = AudioController.Play("TestBackground").SetGroup(StreamGroup.MUSIC).SetLoop(true).Start().GetStream();
        Assert.False(AudioController.IsSoundPlaying("bell"));
        stream.Stop(2f);
        Run("wait 0.2");
        // Stop(2f) brings the volume into 0.3 to 0.5 within 0.2 s and ends the sound by 0.5 s.
        Assert.InRange(Source("TestBackground").volume, 0.3f, 0.5f);
        Run("wait 0.3");
        Assert.False(AudioController.IsSoundPlaying("TestBackground"));

        // The entry between the two names holds the bell back: it has not started at 0.9 s and has
        // started by 1.2 s.
        new AudioHandler(new[] { "tick", "||0.5", "bell" }).Start();
        string queue = Run("wait 0.9");
        Assert.Contains("'tick' plays", queue);
        Assert.DoesNotContain("'bell' plays", queue);
        Assert.Contains("'bell' plays", Run("wait 0.3"));

        List<bool> talking = new List<bool>();
        // A phrase plays on the VOICE group and calls back true when it starts and false when it
        // ends; keepWaiting is true until then.
        AudioHandler.WaitForEndAudio phrase = AudioController.Play("tick").StartPhrase(talking.Add);
        Assert.Contains("'tick' plays on [VOICE] AudioSources", Output);
        Assert.True(phrase.keepWaiting);
        Run("wait 0.6");
        Assert.False(phrase.keepWaiting);
        Assert.Equal(new[] { true, false }, talking);
        talking.Clear();
        // An unknown name still calls back true and then false straight away, so code waiting for
        // the pair is not left waiting.
        AudioController.Play("no such sound").StartPhrase(talking.Add);
        Assert.Equal(new[] { true, false }, talking);

        // While paused, a normal sound is held and still counts as playing, so its wait keeps
        // waiting. A sound set to ignore pause plays to its end within 0.5 s. The held sound
        // finishes within 0.3 s of unpausing.
        PauseManager.SetPause(true);
        AudioHandler.WaitForEndAudio wait = AudioController.Play("surface_collision").Wait();
        AudioController.Play("rod_collision").SetIgnorePause(true).Start();
        Run("wait 0.5");
        Assert.True(wait.keepWaiting && AudioController.IsSoundPlaying("surface_collision"));
        Assert.False(AudioController.IsSoundPlaying("rod_collision"));
        PauseManager.SetPause(false);
        Run("wait 0.3");
        Assert.False(wait.keepWaiting || AudioController.IsSoundPlaying("surface_collision"));
    }

    [Fact]
    public void AudioStreamsEndAtTheirPitchAndLastClipKeepTheirVolumeThroughASilentGroupAndStopWhenPausedOrAtOnce()
    {
        AudioController.PlaySound("bell", StreamGroup.FX, 0.5f);
        // With the group at 0 the source is silent; raising the group to 0.8 gives 0.4 again, so
        // the clip's own 0.5 is kept through the silence.
        AudioController.GetGroup(StreamGroup.FX).Volume = 0f;
        Assert.Equal(0f, Source("bell").volume);
        AudioController.GetGroup(StreamGroup.FX).Volume = 0.8f;
        Assert.Equal(0.4f, Source("bell").volume, 3);
        AudioController.StopSound("bell");

        // At pitch 0.5 the tick is still playing at 0.8 s. The bell started on the
        // surface_collision stream by stream.Play plays alongside it, and both have ended by 1.1
        // s.
        AudioController.Play("tick").SetPitch(0.5f).Start();
        AudioStream stream = AudioController.Play("surface_collision").Start().GetStream();
        stream.Play(LocalizationManager.GetSound("bell"), null, false);
        Run("wait 0.8");
        Assert.True(AudioController.IsSoundPlaying("tick") && AudioController.IsSoundPlaying("bell"));
        Run("wait 0.3");
        Assert.False(AudioController.IsSoundPlaying("tick") || AudioController.IsSoundPlaying("bell"));

        stream = AudioController.Play("tick").Start().GetStream();
        stream.Pause(true);
        // Stopping a paused stream leaves it no longer paused.
        stream.Stop();
        Assert.False(stream.IsPaused());
        // Stop(0f) ends even a looping stream within 0.05 s.
        AudioController.Play("TestBackground").SetLoop(true).Start().GetStream().Stop(0f);
        Run("wait 0.05");
        Assert.False(AudioController.IsSoundPlaying("TestBackground"));

        PauseManager.SetPause(true);
        // While paused, a looping stream that ignores pause and is given Stop(4f) is gone by 0.7
        // s. A queue that ignores pause still reaches its second clip.
        AudioController.Play("TestBackground").SetLoop(true).SetIgnorePause(true).Start().GetStream().Stop(4f);
        new AudioHandler(new[] { "tick", "rod_collision" }).SetIgnorePause(true).Start();
        string paused = Run("wait 0.7");
        Assert.False(AudioController.IsSoundPlaying("TestBackground"));
        Assert.Contains("'rod_collision' plays", paused);
        PauseManager.SetPause(false);
    }

    [Fact]
    public void AudioTogglesShowAndStoreTheSettingsAndMuteWhatPlaysNowAndLater()
    {
        GameObject canvas = NewCanvas(false);
        // One toggle is made for each Toggles value and named after it. ToggleType is set while
        // the canvas is inactive, so each toggle reads its own setting when it wakes.
        foreach (AudioToggle.Toggles type in Enum.GetValues<AudioToggle.Toggles>())
        {
            Child(canvas, type.ToString(), typeof(AudioToggle)).GetComponent<AudioToggle>().ToggleType = type;
        }
        GameSettings.EnableVibro(false);
        canvas.SetActive(true);
        // Vibration is turned off before activation, and it is the only setting whose toggle
        // differs from the others.
        Assert.Equal(new[] { false, false, true }, FindAll<Toggle>().Select(toggle => toggle.isOn));

        AudioController.PlayMusic("TestBackground");
        AudioController.PlaySound("bell");
        // Turning music off mutes only the music source. Turning sounds off mutes the bell that is
        // playing and the tick started afterwards.
        Run("click Music");
        Assert.False(GameSettings.IsMusicEnabled());
        Assert.True(Source("TestBackground").mute);
        Assert.False(Source("bell").mute);
        Run("click Sounds");
        Assert.False(GameSettings.IsSoundsEnabled());
        Assert.True(Source("bell").mute);
        AudioController.PlaySound("tick");
        Assert.True(Source("tick").mute);

        // A second click on each toggle turns all three settings back on and unmutes what plays.
        // The looping music is then stopped so it does not carry into later tests.
        Run("click Music", "click Sounds", "click Vibro");
        Assert.True(GameSettings.IsMusicEnabled() && GameSettings.IsSoundsEnabled() && GameSettings.IsVibroEnabled());
        Assert.False(Source("TestBackground").mute || Source("tick").mute);
        AudioController.StopSound("TestBackground");
    }

    [Fact]
    public void PausePanelFollowsPauseEscapeAndItsButtonsAndResumesOnBlockerClickOrWhenDisabled()
    {
        List<bool> raised = new List<bool>();
        Action<bool> onPause = raised.Add;
        // OnPause is static, so the listener is removed at the end of the test.
        PauseManager.OnPause += onPause;
        PausePanel panel = Dialog<PausePanel>();
        GameObject canvas = panel.transform.parent.gameObject;
        // A PauseButton with pause set only pauses; PauseOrResume switches between the two states.
        Child(canvas, "Pause", typeof(RectTransform), typeof(PauseButton)).GetComponent<PauseButton>().pause = true;
        Child(canvas, "PauseOrResume", typeof(RectTransform), typeof(PauseToggleButton));

        Run("wait 0.3", "click Pause");
        // Pausing sets timeScale to 0 and pauses AudioListener, and it shows both the panel and
        // its blocker.
        Assert.True(PauseManager.IsPaused() && Time.timeScale == 0f && AudioListener.pause);
        Assert.True(panel.pannel.gameObject.activeSelf && panel.blocker.activeSelf);
        Run("wait 0.3");
        Assert.Equal(Vector3.one, panel.pannel.localScale);
        Run("click Blocker", "wait 0.3");
        Assert.False(PauseManager.IsPaused() || Time.timeScale == 0f || AudioListener.pause || panel.blocker.activeSelf);
        // The blocker click resumes, and the listener has heard exactly one true followed by one
        // false.
        Assert.Equal(new[] { true, false }, raised);

        // Each Escape switches the pause state and the panel with it.
        Run("key Escape");
        Assert.True(PauseManager.IsPaused() && panel.blocker.activeSelf);
        Run("key Escape");
        Assert.False(PauseManager.IsPaused());
        Run("click PauseOrResume");
        Assert.True(PauseManager.IsPaused());
        Run("click PauseOrResume");
        Assert.False(PauseManager.IsPaused());
        Run("click Pause");
        // Turning the panel's object off while paused ends the pause.
        panel.gameObject.SetActive(false);
        Assert.False(PauseManager.IsPaused());
        PauseManager.OnPause -= onPause;
    }

    [Fact]
    public void DialoguePanelScalesWithItsBlockerClosesOnBlockerClickAndWhenThePlayerLeavesThroughALink()
    {
        DialoguePanel dialog = Dialog<DialoguePanel>();
        // With external links on, a shown panel enters ExternalLinksManager's set so that leaving
        // through a link can close it.
        dialog.contains_external_links = true;
        Assert.False(dialog.pannel.gameObject.activeSelf || dialog.blocker.activeSelf);
        dialog.ShowPanel();
        Assert.True(dialog.pannel.gameObject.activeSelf && dialog.blocker.activeSelf);
        Run("wait 0.1");
        // Opening, the panel is partway scaled at 0.1 s and full size by 0.25 s. Closing, the
        // blocker is still active at 0.1 s and both are gone by 0.25 s, at scale zero.
        Assert.InRange(dialog.pannel.localScale.x, 0.01f, 0.99f);
        Run("wait 0.15");
        Assert.Equal(Vector3.one, dialog.pannel.localScale);
        Run("click Blocker", "wait 0.1");
        Assert.True(dialog.blocker.activeSelf);
        Run("wait 0.15");
        Assert.False(dialog.pannel.gameObject.activeSelf || dialog.blocker.activeSelf);
        Assert.Equal(Vector3.zero, dialog.pannel.localScale);
        dialog.ShowPanel();
        Run("wait 0.25", "click Blocker", "wait 0.1");
        // ShowPanel called 0.1 s into a close ends with the panel fully open, so showing takes
        // over from the closing.
        dialog.ShowPanel();
        Run("wait 0.3");
        Assert.True(dialog.pannel.gameObject.activeSelf && dialog.blocker.activeSelf);
        Assert.Equal(Vector3.one, dialog.pannel.localScale);

        // links is a private static field, read by reflection.
        HashSet<IExternalLink> links = Get<HashSet<IExternalLink>>(typeof(ExternalLinksManager), "links");
        dialog.ShowPanel();
        Assert.Contains(dialog, links);
        // Opening any address closes the panel and removes it from the set.
        Application.OpenURL("https://example.com/");
        Assert.False(dialog.pannel.gameObject.activeSelf || dialog.blocker.activeSelf);
        Assert.DoesNotContain(dialog, links);
    }

    [Fact]
    public void QuitMenuSlidesInOnEscapeOutOnCancelOrEscapeAndOkQuits()
    {
        GameObject canvas = NewCanvas(false);
        QuitMenu menu = Child(canvas, "QuitMenu", typeof(GraphicRaycaster), typeof(QuitMenu)).GetComponent<QuitMenu>();
        menu.PanelRaycaster = menu.GetComponent<GraphicRaycaster>();
        menu.BackObject = Child(canvas, "Back", typeof(Image));
        menu.BackPanel = menu.BackObject.GetComponent<Image>();
        menu.QuitMenuPanel = Child(canvas, "QuitPanel", typeof(RectTransform)).GetComponent<RectTransform>();
        Child(menu.QuitMenuPanel.gameObject, "OK", typeof(Button)).GetComponent<Button>().onClick.AddListener(menu.OkPressed);
        Child(menu.QuitMenuPanel.gameObject, "Cancel", typeof(Button)).GetComponent<Button>().onClick.AddListener(menu.CancelPressed);
        canvas.SetActive(true);
        // Hidden means the backing object and raycaster are off, the backing alpha is 0 and the
        // panel sits at y 1000. Shown means they are on, alpha 0.8 and the panel is at the origin.
        void Shown(bool shown)
        {
            Assert.Equal(shown, menu.BackObject.activeSelf);
            Assert.Equal(shown, menu.PanelRaycaster.enabled);
            Assert.Equal(shown ? 0.8f : 0f, menu.BackPanel.color.a, 3);
            Assert.Equal(shown ? Vector3.zero : new Vector3(0f, 1000f, 0f), menu.QuitMenuPanel.localPosition);
        }

        Run("wait 0.1");
        Shown(false);
        // Escape opens the menu; Cancel or a second Escape closes it; OK quits.
        Run("key Escape", "wait 0.3");
        Shown(true);
        Run("click Cancel", "wait 0.3");
        Shown(false);
        Run("key Escape", "wait 0.3");
        Shown(true);
        Run("key Escape", "wait 0.3");
        Shown(false);
        Run("key Escape", "wait 0.3", "click OK");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void GoToSceneButtonRunsThePreloadedWorkReportsItsProgressThenLoadsTheScene()
    {
        // Two loadables are registered, of 1 and 30 frames. At 0.1 s only the short one is done,
        // so the bar, the percent text and the rect's anchorMax x all show 1 of 2, which is 0.5.
        new Work("quick", 1).Preload();
        Work slow = new Work("slow", 30);
        slow.Preload();
        GameObject canvas = NewCanvas();
        Child(canvas, "Go", typeof(RectTransform), typeof(GoToSceneButton));
        Image bar = Child(canvas, "Bar", typeof(LoadingIndicator)).GetComponent<Image>();
        Text percent = Child(canvas, "Percent", typeof(LoadingPercent)).GetComponent<Text>();
        RectTransform rect = Child(canvas, "Rect", typeof(LoadingProgressRect)).GetComponent<RectTransform>();
        Assert.Equal("", percent.text);

        Run("click Go", "wait 0.1");
        Assert.Equal(0.5f, bar.fillAmount);
        Assert.Equal(0.5f.ToString("P1"), percent.text);
        Assert.Equal(new Vector2(0.5f, 1f), rect.anchorMax);
        // An Image compares as false once destroyed. The bar is still there at 0.1 s and gone
        // after the scene has loaded, yet its last fillAmount of 1 can still be read.
        Assert.True(bar && !slow.isDone);
        Run("wait 0.5");
        Assert.False(bar);
        Assert.True(slow.isDone);
        Assert.Equal(1f, bar.fillAmount);
        Assert.Equal(new Vector2(1f, 1f), rect.anchorMax);
        // The loadables are kept in a static registry, so they are removed for later tests.
        SceneLoader.RemoveLoadable("quick");
        SceneLoader.RemoveLoadable("slow");
    }

    [Fact]
    public void BackgroundProcessRunsOncePerIdentifierShowsTheIndicatorWhileAnyRunsAndAborts()
    {
        SceneManager.LoadScene(GameScene.Name);
        int steps = 0;
        // Counts each step of a coroutine that never finishes by itself.
        IEnumerator Endless()
        {
            while (true)
            {
                steps++;
                yield return null;
            }
        }
        Work work = new Work("work", 5), twin = new Work("work", 5);
        new BackgroundProcess(Endless(), "endless").Start();
        work.LoadAsync();
        // Two loads of the same Work and one of a twin with the same identifier result in a single
        // run, and the twin never runs.
        work.LoadAsync();
        twin.LoadAsync();
        Assert.Single(FindAll<ProcessIndicator>());
        // Aborting by identifier straight after the start leaves the endless process with one
        // step.
        LoadableObject.AbortLoad("endless");
        Assert.Single(FindAll<ProcessIndicator>());
        Run("wait 0.2");
        Assert.Equal(1, steps);
        Assert.True(work.isDone);
        Assert.Equal(1, work.runs);
        Assert.Equal(0, twin.runs);
        // There is one indicator while any process runs and none once all have ended.
        Assert.Empty(FindAll<ProcessIndicator>());
    }

    [Fact]
    public void ButtonsCentreTheirPivotClickHeardInPauseVibrateWhenAllowedAndOpenTheirAddress()
    {
        GameObject link = Child(NewCanvas(), "Link", typeof(RectTransform), typeof(Animator));
        RectTransform rect = link.GetComponent<RectTransform>();
        rect.pivot = Vector2.zero;
        rect.sizeDelta = new Vector2(100f, 40f);
        link.AddComponent<OpenURL>().URL = "https://example.com/";
        link.AddComponent<ButtonClickSound>();
        // Adding OpenURL moves the pivot to the centre and shifts anchoredPosition by half the
        // 100×40 size, to 50×20, so the button stays where it was.
        Assert.Equal(new Vector2(0.5f, 0.5f), rect.pivot);
        Assert.Equal(new Vector2(50f, 20f), rect.anchoredPosition);
        Assert.Equal(AnimatorUpdateMode.UnscaledTime, link.GetComponent<Animator>().updateMode);

        // While paused, a click still opens the address, plays the click sound to its end within
        // 0.2 s and vibrates. With vibration off it does not vibrate.
        PauseManager.SetPause(true);
        string clicked = Run("click Link", "wait 0.2");
        Assert.Contains("Application.OpenURL: https://example.com/", clicked);
        Assert.Contains("'Button - Click' plays", clicked);
        Assert.Contains("Handheld.Vibrate", clicked);
        Assert.False(AudioController.IsSoundPlaying("Button - Click"));
        GameSettings.EnableVibro(false);
        Assert.DoesNotContain("Handheld.Vibrate", Run("click Link"));
        GameSettings.EnableVibro(true);
        PauseManager.SetPause(false);
    }

    [Fact]
    public void HelpersDelayCallsRunWorkFromOtherThreadsRelayDeviceEventsRotateAndKeepOneServiceRoot()
    {
        GameObject root = ServiceContainer.gameObject;
        List<string> calls = new List<string>();
        PauseManager.SetPause(true);
        // In pause the unscaled call fires, the scaled one waits for unpause, the stopped one
        // never fires, and the call passed false is dropped by the scene load.
        DelayedCallHandler.DelayedCall(() => calls.Add("unscaled"), 0.1f);
        DelayedCallHandler.DelayedCallScaled(() => calls.Add("scaled"), 0.1f);
        DelayedCallHandler.StopDelayedCall(DelayedCallHandler.DelayedCall(() => calls.Add("stopped"), 0.1f));
        DelayedCallHandler.DelayedCall(() => calls.Add("scene"), 0.1f, false);
        SceneManager.LoadScene(Scenes.Loader.ToString());
        Run("wait 0.2");
        Assert.Equal(new[] { "unscaled" }, calls);
        PauseManager.SetPause(false);
        Run("wait 0.2");
        Assert.Equal(new[] { "unscaled", "scaled" }, calls);

        // The service root outlives the scene load. It holds an EventSystem and a top overlay
        // canvas sorted at short.MaxValue.
        Assert.Same(root, ServiceContainer.gameObject);
        Assert.NotNull(root.GetComponentInChildren<EventSystem>());
        Canvas top = ServiceContainer.canvas.GetComponent<Canvas>();
        Assert.Same(root.transform, top.transform.parent);
        Assert.Equal(RenderMode.ScreenSpaceOverlay, top.renderMode);
        Assert.Equal(short.MaxValue, top.sortingOrder);

        int thread = 0;
        Thread worker = new Thread(() => UnityMainThreadDispatcher.Enqueue(() => thread = Environment.CurrentManagedThreadId));
        worker.Start();
        worker.Join();
        // Work queued from another thread has not run when that thread ends; it runs on the main
        // thread at the next frame.
        Assert.Equal(0, thread);
        Run("wait 0.02");
        Assert.Equal(Environment.CurrentManagedThreadId, thread);
        // Adding a second dispatcher still leaves only one after a frame.
        ServiceContainer.AddComponent<UnityMainThreadDispatcher>();
        Run("wait 0.02");
        Assert.Single(FindAll<UnityMainThreadDispatcher>());

        List<string> heard = new List<string>();
        Action<bool> focus = value => heard.Add("focus " + value), pause = value => heard.Add("pause " + value);
        ApplicationFocusAgent.Event += focus;
        ApplicationPauseAgent.Event += pause;
        Application.OpenURL("https://example.com/");
        ApplicationFocusAgent.Event -= focus;
        ApplicationPauseAgent.Event -= pause;
        // Opening an address raises focus lost, pause, resume and focus regained, in that order.
        Assert.Equal(new[] { "focus False", "pause True", "pause False", "focus True" }, heard);

        Transform spin = new GameObject("Spin", typeof(EndlessRotation)).transform;
        Run("wait 0.5");
        // Thirty degrees in 0.5 s is a rate of 60 degrees per second about z.
        Assert.InRange(spin.localEulerAngles.z, 29.9f, 30.1f);

        MultiKeyDictionary<string, int, string> table = new MultiKeyDictionary<string, int, string>();
        Assert.False(table.ContainsKey("a", 1));
        Assert.Empty(table);
        // Indexing an outer key that is missing creates its inner table, so a value can be
        // assigned in one line.
        table["a"][1] = "x";
        Assert.True(table.ContainsKey("a", 1));
        Assert.Equal("x", table["a"][1]);
    }

    static AudioSource Source(string clip)
    {
        // Single throws unless exactly one source holds that clip, so each test keeps at most one
        // source per clip name.
        return FindAll<AudioSource>().Single(source => source.clip != null && source.clip.name == clip);
    }

    static GameObject NewCanvas(bool active = true)
    {
        // Canvases passed false stay inactive until the test has set the fields of their children.
        GameObject canvas = new GameObject("Canvas", typeof(Canvas));
        canvas.SetActive(active);
        return canvas;
    }

    /// <summary>
    /// Under an inactive parent the components wake when it is activated, their fields set, as a scene loads.
    /// </summary>
    static GameObject Child(GameObject parent, string name, params Type[] components)
    {
        GameObject go = new GameObject(name);
        // SetParent with false keeps the child's local values rather than its world position.
        go.transform.SetParent(parent.transform, false);
        foreach (Type type in components) go.AddComponent(type);
        return go;
    }

    static T Dialog<T>() where T : DialoguePanel
    {
        GameObject canvas = NewCanvas(false);
        T dialog = Child(canvas, "Dialog", typeof(T)).GetComponent<T>();
        // The panel and its blocker are assigned before activation, so DialoguePanel has them when
        // it wakes.
        dialog.pannel = Child(canvas, "Panel", typeof(RectTransform)).GetComponent<RectTransform>();
        dialog.blocker = Child(canvas, "Blocker", typeof(CanvasBlocker));
        canvas.SetActive(true);
        return dialog;
    }

    /// <summary>
    /// Work of a number of frames, counting its runs.
    /// </summary>
    class Work : LoadableObject
    {
        readonly int frames;
        public int runs;

        public Work(string identifier, int frames) : base(identifier) { this.frames = frames; }

        /// <summary>
        /// runs goes up each time the instruction is started, so the tests can count how many loads
        /// really ran.
        /// </summary>
        protected override IEnumerator GetInstruction()
        {
            runs++;
            for (int i = 0; i < frames; i++) yield return null;
        }
    }
}
