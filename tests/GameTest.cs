using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Prototype;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the game in this process on the engine stand-in, as the start does: its scene, its console commands, and what
/// it prints. The saved data goes to a folder of this test run.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected static readonly string DataHome = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;

    static GameTest()
    {
        if (Directory.Exists(DataHome)) Directory.Delete(DataHome, true);
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", DataHome);
        GameScene.Register();
    }

    protected GameTest(bool loadGame = true)
    {
        Console.SetOut(output);
        Application.quitRequested = false;
        PauseManager.SetPause(false);
        UnityEngine.Random.InitState(7);
        if (loadGame) SceneManager.LoadScene(GameScene.Name);
    }

    public void Dispose()
    {
        Console.SetOut(console);
    }

    protected string Output { get { return output.ToString(); } }

    /// <summary>
    /// Types the commands and returns what they printed.
    /// </summary>
    protected string Run(params string[] commands)
    {
        int start = output.GetStringBuilder().Length;
        foreach (string command in commands) ConsolePlayer.Execute(command);
        return Output.Substring(start);
    }

    protected static T Find<T>() { return Engine.All<T>().First(); }

    protected static UnityEngine.UI.Slider Bar { get { return Find<GameCanvas>().GetProgressBar().GetComponent<UnityEngine.UI.Slider>(); } }

    protected static List<T> FindAll<T>() { return Engine.All<T>(); }

    /// <summary>
    /// A field by name, as the engine's loader sets them; a type as target reads a static field.
    /// </summary>
    protected static T Get<T>(object target, string name) { return (T)Field(target, name).GetValue(target as Type == null ? target : null); }

    protected static void Set(object target, string name, object value) { Field(target, name).SetValue(target as Type == null ? target : null, value); }

    static FieldInfo Field(object target, string name)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
        for (Type t = target as Type ?? target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo field = t.GetField(name, flags);
            if (field != null) return field;
        }
        throw new MissingFieldException(name);
    }

    /// <summary>
    /// Taps as a player does, when the rod is about to reach the ball ahead of it, for the given time.
    /// </summary>
    protected void Autoplay(float seconds, Func<bool> until = null)
    {
        Rod rod = Find<Rod>();
        for (int frame = Mathf.RoundToInt(seconds * 60f); frame > 0 && (until == null || !until()); frame--)
        {
            Run(JumpIsDue(rod) ? "tap" : "wait 0.0167");
        }
    }

    static bool JumpIsDue(Rod rod)
    {
        Vector3 tip = rod.GetPointForCalculations();
        float speed = Get<float>(rod, "_currentSpeed");
        float lead = float.MaxValue;
        foreach (Ball ball in FindAll<Ball>().Where(b => b.transform.parent.name == "Balls" && b.state == BallState.Free && b.IsVelocitySuitable()))
        {
            Vector3 p = ball.transform.position;
            float ahead = Vector3.Cross(tip, p).y >= 0 ? Vector3.Angle(tip, p) : 360f - Vector3.Angle(tip, p);
            float halfWidth = Mathf.Rad2Deg * (float)Math.Asin(Math.Min(1.0, 0.45 / new Vector2(p.x, p.z).magnitude));
            lead = Math.Min(lead, ahead - halfWidth);
        }
        return lead > speed * 0.1f && lead <= speed * 0.1f + speed / 60f;
    }

    protected void ScoreOnce()
    {
        int points = CounterPoint.currentCountPoints;
        Autoplay(10f, () => CounterPoint.currentCountPoints > points);
        Assert.Equal(points + 1, CounterPoint.currentCountPoints);
    }

    /// <summary>
    /// Empties the timer bar and waits for the lose screen.
    /// </summary>
    protected void LoseRound()
    {
        Bar.value = 0f;
        Run("wait 2.6");
    }

    /// <summary>
    /// The start in a process of its own, on the same saved data, typing the commands.
    /// </summary>
    protected static string RunStart(string commands)
    {
        ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + typeof(GameScene).Assembly.Location + "\"")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
        };
        info.Environment["XDG_CONFIG_HOME"] = DataHome;
        using (Process start = Process.Start(info))
        {
            start.StandardInput.Write(commands);
            start.StandardInput.Close();
            string printed = start.StandardOutput.ReadToEnd();
            start.WaitForExit();
            return printed;
        }
    }
}
