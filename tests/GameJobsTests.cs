/*
 * Drives the game's own scene through the shared base class: each test types console commands with
 * Run, steers play with Autoplay, ScoreOnce and LoseRound, and then checks the printed lines,
 * scene objects and saved preferences. Private fields are read and written by reflection through
 * Get and Set, so these tests depend on those exact field names. Timing rests on "wait" moving the
 * game on by the given seconds, with "wait 0.0167" standing for one frame at 60 per second.
 * PlayerPrefs and CounterPoint.currentCountPoints are static and the base constructor does not
 * reset them, so tests read them before acting rather than assuming zero.
 */
using System.Linq;
using Prototype;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The game's jobs, played through its scene as the start builds it.
/// </summary>
public class GameJobsTests : GameTest
{
    /// <summary>
    /// First throws when no Text under the canvas has that object name, so a renamed label fails
    /// the test with an exception rather than a failed assertion.
    /// </summary>
    static Text Label(BaseCanvas canvas, string name) { return canvas.GetComponentsInChildren<Text>().First(t => t.name == name); }

    /// <summary>
    /// Only balls whose parent is named "Balls" count, so this is the number on the field rather
    /// than every Ball in the scene.
    /// </summary>
    static int BallsOnField { get { return FindAll<Ball>().Count(b => b.transform.parent.name == "Balls"); } }

    [Fact]
    public void Start_FadesTheMenuInWithTheScores_LoopsTheMusic_AndSignsIn()
    {
        // Set after the base constructor loads the scene but before any wait, so the menu has
        // these values when it fills its labels.
        PlayerPrefs.SetInt("AllPoints", 12);
        PlayerPrefs.SetInt("BestScore", 5);

        // The menu is not listed at 0.2 s, is partway through its fade at 0.37 s (alpha strictly
        // between 0 and 1), and is fully listed at 0.67 s.
        Assert.DoesNotContain("[MenuCanvas]", Run("wait 0.2", "show"));
        Run("wait 0.17");
        float alpha = Label(Find<MenuCanvas>(), "TotalPoints").color.a;
        Assert.True(alpha > 0f && alpha < 1f);
        Assert.Contains("[MenuCanvas]\n  TotalPoints: 12\n  BestScore: 5\n  (button) Play\n", Run("wait 0.3", "show"));

        // Output holds everything printed since the constructor, so these two checks cover lines
        // printed while the scene started.
        Assert.Contains("'TestBackground' plays on [MUSIC] AudioSources (loop)", Output);
        Assert.Contains("success => True", Output);
        // After ten more seconds the music is still playing, which is how the test shows that it
        // loops.
        Run("wait 10");
        Assert.True(AudioController.IsSoundPlaying(Sounds.TestBackground.ToString()));
    }

    [Fact]
    public void Play_BringsBallsAtAShrinkingPeriod_SpeedsTheRodUpStepByStep_AndDrainsTheBar()
    {
        // The first ball comes at once on Play; later balls wait for the field's period.
        Run("wait 0.6", "click Play");
        Assert.Equal(1, BallsOnField);
        Autoplay(0.6f);
        Assert.Contains("[GameCanvas]", Run("show"));

        Autoplay(11f);
        Assert.Equal(GameState.Game, Find<GameManager>().state);
        Assert.True(BallsOnField > 1);
        // After 11 s of play the spawn period has fallen below 4 and the rod has reached a speed
        // of 110.
        Assert.True(Get<float>(Find<GameFieldController>(), "_currentPeriod") < 4f);
        Assert.Equal(110f, Get<float>(Find<Rod>(), "_currentSpeed"));
        Run("wait 1");
        // From 5, a value under 4.7 half a second later means the bar drains by more than 0.6 per
        // second.
        Bar.value = 5f;
        Run("wait 0.5");
        Assert.True(Bar.value < 4.7f);
    }

    [Fact]
    public void TheBar_BelowAQuarter_TurnsToTheAttentionColourWithTheTick()
    {
        Run("wait 0.6", "click Play", "wait 0.6");
        Image fill = Get<Image>(Find<ProgressBar>(), "_fillingImage");
        // Setting 2 and then 5 crosses the threshold in both directions, so the colour and the
        // tick sound must each follow within 0.1 s.
        Bar.value = 2f;
        Run("wait 0.1");
        Assert.Equal(Get<Color>(Find<ProgressBar>(), "_attentionColor"), fill.color);
        Assert.True(AudioController.IsSoundPlaying(Sounds.tick.ToString()));

        Bar.value = 5f;
        Run("wait 0.1");
        Assert.Equal(Color.white, fill.color);
        Assert.False(AudioController.IsSoundPlaying(Sounds.tick.ToString()));
    }

    [Fact]
    public void Tap_JumpsTheNextBallOverTheRod_AndScores()
    {
        // Read before play because the scored point is added to this saved total.
        int total = PlayerPrefs.GetInt("AllPoints");
        Run("wait 0.6", "click Play");
        Bar.value = 5f;
        ScoreOnce();
        float bar = Bar.value;
        Text counter = Find<CounterPoint>().GetComponent<Text>();
        Assert.Equal("1", counter.text);
        Run("wait 0.03");
        // At 0.03 s the counter is scaled away from one, and by 0.63 s it is back at one.
        Assert.NotEqual(Vector3.one, counter.transform.localScale);
        Assert.True(Bar.value > bar);
        Run("wait 0.6");
        Assert.Equal(Vector3.one, counter.transform.localScale);
        Assert.Equal(total + 1, PlayerPrefs.GetInt("AllPoints"));
        Assert.True(PlayerPrefs.GetInt("BestScore") >= 1);
        Assert.Contains("score " + (total + 1) + " reported to LEADERBOARD_ID_HIGHSCORE_CAREER", Output);
    }

    [Fact]
    public void Points_ReportTheTotalRunAndStreakMilestones_AndTheEighthBallOnBoardIsReported()
    {
        Run("wait 0.6", "click Play", "wait 0.1");
        // Each counter is set one below a milestone: total 499, run 49, streak 4. A single
        // AddPoint takes them to 500, 50 and 5, and all three achievements are reported.
        PlayerPrefs.SetInt("AllPoints", 499);
        CounterPoint.currentCountPoints = 49;
        Set(typeof(AchivmentsManager), "countUntouchable", 4);
        Find<CounterPoint>().AddPoint();
        Assert.Contains("achievement ACHIEVEMENT_ID_TOTALSCORE_500 at 100%", Output);
        Assert.Contains("achievement ACHIEVEMENT_ID_HIGHSCORE_50 at 100%", Output);
        Assert.Contains("achievement ACHIEVEMENT_ID_UNTOUCHABLE_5 at 100%", Output);

        // AddBallOnField is private, so it is invoked by reflection. Play has already put one ball
        // on the field, so six calls give seven balls and no report, and the next call makes
        // eight.
        System.Reflection.MethodInfo addBall = typeof(GameFieldController).GetMethod("AddBallOnField", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        for (int i = 0; i < 6; i++) addBall.Invoke(Find<GameFieldController>(), null);
        Assert.DoesNotContain("ACHIEVEMENT_ID_ONBOARD_8", Output);
        addBall.Invoke(Find<GameFieldController>(), null);
        Assert.Contains("achievement ACHIEVEMENT_ID_ONBOARD_8 at 100%", Output);
    }

    [Fact]
    public void TheRod_PushesABallItHits_AndBreaksTheStreak_WithCollisionSounds()
    {
        Run("wait 0.6", "click Play");
        // The streak is set to 3 first so that the rod hit's reset to 0 can be seen.
        Set(typeof(AchivmentsManager), "countUntouchable", 3);
        // Waits up to 300 frames, about 5 s, stopping as soon as the rod collision sound is
        // printed.
        for (int frame = 0; frame < 300 && !Output.Contains("'rod_collision' plays"); frame++) Run("wait 0.0167");

        Assert.Contains("'surface_collision' plays", Output);
        Assert.Contains("'rod_collision' plays", Output);
        Assert.Equal(0, Get<int>(typeof(AchivmentsManager), "countUntouchable"));
        Run("wait 0.1");
        // A pushed ball fails IsVelocitySuitable, the same check Autoplay uses to leave balls out.
        Assert.Contains(FindAll<Ball>(), b => !b.IsVelocitySuitable());
    }

    [Fact]
    public void AnEmptyBar_ShowsTimesUp_RingsTheBell_FreezesTheGame_ThenTheLoseScreenHighlightsANewBest()
    {
        // A best of 0 makes the single point scored below a new best.
        PlayerPrefs.SetInt("BestScore", 0);
        Run("wait 0.6", "click Play");
        ScoreOnce();
        Bar.value = 0f;

        string shown = Run("wait 0.1", "show");
        Assert.Contains("TimesUp: Time's up!", shown);
        Assert.DoesNotContain("(button) Pause", shown);
        Assert.Contains("'bell' plays", Output);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(GameState.Untouchable, Find<GameManager>().state);
        // Escape during the frozen times-up stage opens no pause screen.
        Assert.DoesNotContain("[PauseCanvas]", Run("key Escape", "wait 1.5", "show"));

        // The lose screen is listed 2.5 s after the bar emptied (0.1 + 1.5 + 0.9). The yellow tint
        // on Score marks the new best.
        shown = Run("wait 0.9", "show");
        Assert.Contains("[LoseCanvas]\n  Score: 1\n  TotalPoints: " + PlayerPrefs.GetInt("AllPoints") + "\n  BestScore: 1\n", shown);
        Assert.Equal(new Color(1f, 1f, 0.35f, 1f), Label(Find<LoseCanvas>(), "Score").color);
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void TheLastBallFallingOff_ShowsTheLoseScreenAtOnce()
    {
        Run("wait 0.6", "click Play");
        // A period of 1000 stops new balls from spawning. The loop then waits up to 600 frames,
        // about 10 s, for the one ball to leave the field and end the game.
        Set(Find<GameFieldController>(), "_currentPeriod", 1000f);
        for (int frame = 0; frame < 600 && Find<GameManager>().state == GameState.Game; frame++) Run("wait 0.0167");

        Assert.Equal(0, BallsOnField);
        Assert.Equal(0f, Time.timeScale);
        // This way of losing skips the times-up label, and a score of 0 stays white.
        Assert.False(Get<Text>(Find<ProgressBar>(), "_timesUp").enabled);
        Assert.Contains("[LoseCanvas]\n  Score: 0\n", Run("wait 0.6", "show"));
        Assert.Equal(Color.white, Label(Find<LoseCanvas>(), "Score").color);
    }

    [Fact]
    public void Pause_AndEscapeInPlay_StopTheGameAndShowTheScores_ResumeAndEscapeGoOn()
    {
        PlayerPrefs.SetInt("AllPoints", 30);
        PlayerPrefs.SetInt("BestScore", 9);
        Run("wait 0.6", "click Play", "wait 0.6", "click Pause");
        // The rod's rotation is taken at pause; an equal rotation 0.6 s later shows that the rod
        // stopped.
        Quaternion turned = Find<Rod>().transform.rotation;
        Assert.Contains("[PauseCanvas]\n  TotalPoints: 30\n  BestScore: 9\n", Run("wait 0.6", "show"));
        Assert.Equal(turned, Find<Rod>().transform.rotation);

        Assert.Contains("[GameCanvas]", Run("click Resume", "wait 0.6", "show"));
        Assert.Equal(1f, Time.timeScale);
        // Escape in play opens the pause screen and sets the state to Menu. A second Escape
        // resumes with the state back at Game.
        Assert.Contains("[PauseCanvas]", Run("key Escape", "wait 0.6", "show"));
        Assert.Equal(GameState.Menu, Find<GameManager>().state);
        Assert.Contains("[GameCanvas]", Run("key Escape", "wait 0.6", "show"));
        Assert.Equal(GameState.Game, Find<GameManager>().state);
    }

    [Fact]
    public void PauseRestart_ResetsFieldBarAndCounter_ForANewRound_AndHomeGoesToTheMenu()
    {
        Run("wait 0.6", "click Play");
        ScoreOnce();
        Bar.value = 4f;
        Run("wait 0.6", "click Pause", "wait 0.6", "click Restart");

        // Restart empties the field at once and refills the bar to within 0.1 of its maximum.
        Assert.Equal(0, BallsOnField);
        Assert.True(Bar.value > Bar.maxValue - 0.1f);
        Assert.Equal("0", Find<CounterPoint>().GetComponent<Text>().text);
        Assert.Contains("[GameCanvas]", Run("wait 0.6", "show"));
        Assert.Equal(GameState.Game, Find<GameManager>().state);
        Assert.Equal(1f, Time.timeScale);

        // After a restart the field stays empty at 3.3 s and has a ball by 3.8 s, unlike Play,
        // which brings one at once.
        Run("wait 3.3");
        Assert.Equal(0, BallsOnField);
        Run("wait 0.5");
        Assert.True(BallsOnField > 0);
        Assert.Contains("[MenuCanvas]", Run("click Pause", "wait 0.6", "click Home", "wait 0.6", "show"));
        Assert.Equal(0, BallsOnField);
    }

    [Fact]
    public void TheLoseScreen_RestartsOrGoesHome_CountingTheGame_AndLikeUsOpensThePage()
    {
        GameManager manager = Find<GameManager>();
        Run("wait 0.6", "click Play", "wait 0.6");
        LoseRound();
        Assert.Contains("[GameCanvas]", Run("click Restart", "wait 0.6", "show"));
        Assert.Equal(GameState.Game, manager.state);
        // _gameCount goes up for each game left through Restart, TapRestart or Home.
        Assert.Equal(1, Get<int>(manager, "_gameCount"));

        LoseRound();
        Assert.Contains("[GameCanvas]", Run("click TapRestart", "wait 0.6", "show"));
        Assert.Equal(2, Get<int>(manager, "_gameCount"));

        LoseRound();
        Run("click LikeUs");
        Assert.Contains("Application.OpenURL: https://www.facebook.com/ExampleGamePage", Output);
        Assert.Contains("[MenuCanvas]", Run("click Home", "wait 0.6", "show"));
        Assert.Equal(3, Get<int>(manager, "_gameCount"));

        Run("click Play", "wait 0.6");
        LoseRound();
        // Leaving the lose screen with Escape goes to the menu without adding to the game count.
        Assert.Contains("[MenuCanvas]", Run("key Escape", "wait 0.6", "show"));
        Assert.Equal(3, Get<int>(manager, "_gameCount"));
    }

    [Fact]
    public void TheMenu_ShowsTheGamesServices_RateOpensTheStore_AndEscapeQuits()
    {
        Run("wait 0.6", "click Medals", "click Ranks", "click Rate");
        Assert.Contains("PlayGames: achievements", Output);
        Assert.Contains("PlayGames: leaderboards", Output);
        Assert.Contains("Application.OpenURL: market://details?id=com.example.arcadegame", Output);

        // With no package identifier the rate dialogue prints an error instead of opening the
        // store. The identifier is static, so it is put back for the following steps.
        Application.identifier = "";
        Assert.Contains("Error: RateMeDialogue: package_name is empty", Run("click Rate"));
        Application.identifier = "com.example.arcadegame";

        Run("key Escape");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void TheBackground_MovesOnDuringPlay_AndReturnsToTheFirstColourOnAReset()
    {
        Image background = Get<Image>(Find<BackgroundController>(), "_background");
        Color first = background.color;
        Run("wait 0.6", "click Play");
        // Three seconds of play move the background colour away from its first colour, and a
        // restart brings it back.
        Autoplay(3f);
        Assert.NotEqual(first, background.color);

        Run("click Pause", "wait 0.6", "click Restart");
        Assert.Equal(first, background.color);
    }

    [Fact]
    public void TheBestScoreAndTheTotal_SurviveARestart()
    {
        Run("wait 0.6", "click Play");
        ScoreOnce();

        // RunStart starts the game in a separate process on the same data folder, so the totals
        // must have been written to disk and not only held in memory.
        string shown = RunStart("wait 1\nshow\n");
        Assert.Contains("TotalPoints: " + PlayerPrefs.GetInt("AllPoints") + "\n  BestScore: " + PlayerPrefs.GetInt("BestScore") + "\n", shown);
    }
}
