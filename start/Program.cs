// The start: does the engine host's part. It registers the game's scene, loads it, and runs the stand-in player on
// the commands read from standard input (tap, click NAME, key NAME, wait SECONDS, show, quit).
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static void Main()
    {
        GameScene.Register();
        SceneManager.LoadScene(GameScene.Name);
        ConsolePlayer.Run(Console.In);
    }
}
