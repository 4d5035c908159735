// The game's scene, built in code as the engine would load it: only the objects, components and serialized values
// that the game's scripts look up. Private serialized fields are set by name, as the engine's loader does.
using System;
using System.Reflection;
using Prototype;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class GameScene
{
    /// <summary>
    /// Register keys Build under this name and Program loads the scene by the same constant, so the
    /// two always agree.
    /// </summary>
    public const string Name = "Game";

    // The player settings and the build's scene list.
    public static void Register()
    {
        Application.identifier = "com.example.arcadegame";
        Application.companyName = "ExampleStudio";
        Application.productName = "ArcadeGame";
        // Build is passed, not called, so no object exists until the scene is loaded under Name.
        SceneManager.Register(Name, Build);
    }

    static void Build()
    {
        // The indicator object stays at the scene root and is also registered with Resources under
        // the same name.
        Resources.Register("ProcessIndicator", Make("ProcessIndicator", null, typeof(RectTransform), typeof(Image), typeof(ProcessIndicator)));

        Make("GooglePlayServices", null, typeof(GooglePlayServices));
        Make("EventSystem", null, typeof(EventSystem), typeof(StandaloneInputModule));

        GameObject background = Make("Background", null, typeof(Canvas), typeof(BackgroundController));
        // Order -1 puts the background canvas below every window, which take orders 1 to 4 in the
        // Window calls below.
        background.GetComponent<Canvas>().sortingOrder = -1;
        // Three colours with the default _stepDuration of 10 give one full colour cycle every 30
        // seconds; the image starts on the first colour, as ResetBackground would set it.
        Color[] colors = { new Color(0.2f, 0.3f, 0.5f), new Color(0.5f, 0.2f, 0.4f), new Color(0.2f, 0.5f, 0.3f) };
        Image backgroundImage = Make("BackgroundImage", background.transform, typeof(Image)).GetComponent<Image>();
        backgroundImage.color = colors[0];
        // Set writes private serialized fields by name, so a misspelt name throws
        // MissingFieldException when the scene is built, not when it compiles.
        Set(background.GetComponent<BackgroundController>(), "_background", backgroundImage);
        Set(background.GetComponent<BackgroundController>(), "_colors", colors);

        GameFieldController field = BuildField();

        // The menu and pause windows get only the sum and best score labels; the lose window,
        // passing true, also gets the current score.
        MenuCanvas menu = Window<MenuCanvas>("MenuCanvas", GUIWindow.Menu, 1, BType.Play, BType.Medals, BType.Rate, BType.Ranks);
        ScoreTexts(menu, false);

        GameCanvas game = Window<GameCanvas>("GameCanvas", GUIWindow.Game, 2, BType.Pause);
        Set(game, "_counterPoint", Label(game.transform, "Score", typeof(CounterPoint)).GetComponent<CounterPoint>());
        // Window makes the buttons first, so the only button, Pause, is child 0 even though the
        // Score label was made just before this line.
        Set(game, "_pauseButton", game.transform.GetChild(0).GetComponent<Button>());
        GameObject bar = Make("ProgressBar", game.transform, typeof(Slider), typeof(ProgressBar));
        Slider slider = bar.GetComponent<Slider>();
        slider.maxValue = 10f;
        // Value equals maxValue, so the bar starts full.
        slider.value = 10f;
        ProgressBar progressBar = bar.GetComponent<ProgressBar>();
        progressBar.state = ProgressBarState.Reducing;
        // The label is made and filled here but starts disabled; ProgressBar gets it through
        // _timesUp.
        Text timesUp = Label(bar.transform, "TimesUp");
        timesUp.text = "Time's up!";
        timesUp.enabled = false;
        Set(progressBar, "_timesUp", timesUp);
        Set(progressBar, "_fillingImage", Make("Fill", bar.transform, typeof(Image), typeof(ImageFade)).GetComponent<Image>());
        Set(progressBar, "_attentionColor", new Color(1f, 0.3f, 0.2f));
        Set(progressBar, "_increasingDuration", 0.25f);
        Set(game, "_progressBar", progressBar);

        PauseCanvas pause = Window<PauseCanvas>("PauseCanvas", GUIWindow.Pause, 3, BType.Resume, BType.Restart, BType.Home);
        ScoreTexts(pause, false);

        LoseCanvas lose = Window<LoseCanvas>("LoseCanvas", GUIWindow.Lose, 4, BType.TapRestart, BType.Restart, BType.Home, BType.LikeUs);
        ScoreTexts(lose, true);

        // The three managers share one object; GameAdsManager gets no values here, so it keeps its
        // defaults of 3 games and 60 seconds.
        GameObject manager = Make("GameManager", null, typeof(GameManager), typeof(GUIManager), typeof(GameAdsManager));
        Set(manager.GetComponent<GameManager>(), "_backgroundController", background.GetComponent<BackgroundController>());
        Set(manager.GetComponent<GameManager>(), "_gameFieldController", field);
        GUIManager gui = manager.GetComponent<GUIManager>();
        Set(gui, "_menuCanvas", menu);
        Set(gui, "_gameCanvas", game);
        Set(gui, "_pauseCanvas", pause);
        Set(gui, "_loseCanvas", lose);
    }

    // A round field: its surface, the catcher below it, the turning rod with its tip and counter, and the balls.
    static GameFieldController BuildField()
    {
        // The root is also the controller's _fieldCenter, so the field centre is where this object
        // stands.
        GameObject field = Make("Field", null, typeof(GameFieldController));

        BoxCollider surface = Make("FieldSurface", field.transform, typeof(BoxCollider)).GetComponent<BoxCollider>();
        surface.center = new Vector3(0f, -0.5f, 0f);
        // Size 1 centred at -0.5 puts the top face at y = 0, level with the root, over an 8 by 8
        // area.
        surface.size = new Vector3(8f, 1f, 8f);

        GameObject catcher = Make("BallsCatcher", field.transform, typeof(BoxCollider), typeof(BallsCatcher));
        // The trigger lies 6 units below and spans x -20 to 20, five times the surface's width.
        catcher.transform.localPosition = new Vector3(0f, -6f, 0f);
        catcher.GetComponent<BoxCollider>().isTrigger = true;
        catcher.GetComponent<BoxCollider>().size = new Vector3(40f, 2f, 40f);

        GameObject rod = Make("Rod", field.transform, typeof(Rigidbody), typeof(BoxCollider), typeof(Rod));
        // Rod, counter and ball get layers 9, 10 and 8 by number, not by name.
        rod.layer = 9;
        // Kinematic, so forces do not move the rod; only its script does.
        rod.GetComponent<Rigidbody>().isKinematic = true;
        // Centre 2 and size 4 run the box from x 0 to 4, ending at the tip placed at x 4.
        rod.GetComponent<BoxCollider>().center = new Vector3(2f, 0.15f, 0f);
        rod.GetComponent<BoxCollider>().size = new Vector3(4f, 0.3f, 0.2f);
        GameObject tip = Make("RodTip", rod.transform);
        tip.transform.localPosition = new Vector3(4f, 0f, 0f);
        GameObject counter = Make("BallsCounter", rod.transform, typeof(BoxCollider), typeof(BallsCounter));
        counter.layer = 10;
        counter.GetComponent<BoxCollider>().isTrigger = true;
        // The trigger covers the same x 0 to 4 and y 0.5 to 1.0, just above the rod's top at 0.3,
        // and turns with the rod as its child.
        counter.GetComponent<BoxCollider>().center = new Vector3(2f, 0.75f, 0f);
        counter.GetComponent<BoxCollider>().size = new Vector3(4f, 0.5f, 0.1f);
        Rod rodScript = rod.GetComponent<Rod>();
        Set(rodScript, "_pointForCalculations", tip.transform);
        Set(rodScript, "_minSpeed", 90f);
        Set(rodScript, "_maxSpeed", 180f);
        Set(rodScript, "_increasePeriod", 5f);
        Set(rodScript, "_increaseDelta", 10f);

        // The holder is inactive, so the template ball under it is inactive in the hierarchy and
        // takes no part in physics.
        GameObject prefabs = Make("Prefabs", null);
        prefabs.SetActive(false);
        GameObject ball = Make("Ball", prefabs.transform, typeof(Rigidbody), typeof(SphereCollider), typeof(Ball));
        ball.tag = "Ball";
        ball.layer = 8;
        ball.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        GameObject pool = Make("BallsPool", null);
        // At x 30 the pool lies outside the catcher's x -20 to 20.
        pool.transform.localPosition = new Vector3(30f, 0f, 0f);

        GameFieldController controller = field.GetComponent<GameFieldController>();
        Set(controller, "_fieldCenter", field.transform);
        Set(controller, "_rod", rodScript);
        Set(controller, "_enabledBallsParent", Make("Balls", field.transform).transform);
        Set(controller, "_disabledBallsParent", pool.transform);
        Set(controller, "_ballPrefab", ball.GetComponent<Ball>());
        Set(controller, "_maxBallsCount", 12);
        Set(controller, "_maxPeriod", 4f);
        Set(controller, "_minPeriod", 1.5f);
        // (4 - 1.5) / 0.25 = 10 steps of _reduceDelta lie between the longest and shortest period.
        Set(controller, "_reduceDelta", 0.25f);
        return controller;
    }

    // A hidden screen: its canvas and its buttons, each named after its type.
    static T Window<T>(string name, GUIWindow type, int order, params BType[] buttons) where T : BaseCanvas
    {
        GameObject go = Make(name, null, typeof(Canvas), typeof(CanvasScaler), typeof(GraphicRaycaster), typeof(T));
        // Only the canvas is disabled, not the object, so the window's scripts still run while it
        // is hidden.
        go.GetComponent<Canvas>().enabled = false;
        go.GetComponent<Canvas>().sortingOrder = order;
        T canvas = go.GetComponent<T>();
        canvas.type = type;
        foreach (BType button in buttons)
        {
            // Each button's object name and its CustomButton.type are the same BType.
            Make(button.ToString(), go.transform, typeof(Image), typeof(ImageFade), typeof(Button), typeof(CustomButton))
                .GetComponent<CustomButton>().type = button;
        }
        return canvas;
    }

    static void ScoreTexts(BaseCanvas canvas, bool withCurrent)
    {
        // Only with withCurrent is a Score label made here; the game window makes its own Score
        // label with CounterPoint instead.
        if (withCurrent) Set(canvas, "_currentPointsIndicator", Label(canvas.transform, "Score", typeof(CurrentScoreIndicator)).GetComponent<CurrentScoreIndicator>());
        Set(canvas, "_sumScoreIndicator", Label(canvas.transform, "TotalPoints", typeof(SumScoreIndicator)).GetComponent<SumScoreIndicator>());
        Set(canvas, "_bestScoreIndicator", Label(canvas.transform, "BestScore", typeof(BestScoreIndicator)).GetComponent<BestScoreIndicator>());
    }

    static Text Label(Transform parent, string name, params Type[] components)
    {
        GameObject go = Make(name, parent, typeof(Text), typeof(TextFade));
        // Extra components come after Text and TextFade, so GetComponent<Text> returns the label's
        // own Text.
        foreach (Type type in components) go.AddComponent(type);
        return go.GetComponent<Text>();
    }

    static GameObject Make(string name, Transform parent, params Type[] components)
    {
        GameObject go = new GameObject(name, components);
        // With false the local position is kept, so localPosition values set later are relative to
        // the parent; a null parent leaves the object at the root.
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    static void Set(object target, string field, object value)
    {
        // DeclaredOnly with the walk up BaseType finds private fields that a base class declares,
        // such as _sumScoreIndicator on a MenuCanvas; the most derived declaration wins.
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo info = t.GetField(field, flags);
            if (info == null) continue;
            info.SetValue(target, value);
            return;
        }
        // Reached only when no class in the chain declares the field.
        throw new MissingFieldException(target.GetType().Name, field);
    }
}
