using System;
using System.IO;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the scene of example/ afresh, with saved progress in a file of its own.</summary>
public abstract class GameTest : IDisposable
{
    readonly TextWriter console = Console.Out;
    protected readonly StringWriter log = new StringWriter();

    protected GameTest()
    {
        PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid() + ".txt");
        Engine.Reset();
        UnityPurchasing.StorePays = false;
        Application.platform = RuntimePlatform.LinuxPlayer;
        UnityEngine.Random.InitState(7);
        Engine.Register("Game", GameScene.Build);
        Console.SetOut(log);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        File.Delete(PlayerPrefs.FilePath);
    }

    protected static GameManager gm => GameManager.instance;

    /// <summary>Starts at the level given, as saved progress; the first tap closes the main menu.</summary>
    protected void StartGame(int level = 1, bool play = true)
    {
        if (level > 1) { PlayerPrefs.SetInt("GamePlayed", 1); PlayerPrefs.SetInt("Level", level); }
        SceneManager.LoadScene("Game");
        Engine.Run(0.1f);
        if (play) Tap();
    }

    protected static void Tap() { Engine.Tap(); Engine.Run(0.1f); }
    protected static void Click(string name) { Engine.Click(Array.Find(Object.FindObjectsOfType<Button>(), b => b.gameObject.name == name)); Engine.Run(0.1f); }
    protected static void Key(KeyCode key) { Engine.Press(key); Engine.Run(0.1f); }
    protected static void CompleteLevel() { gm.LevelComplete(); Engine.Run(0.1f); }

    protected static Collider UnderBall()
    {
        var ball = GameObject.FindGameObjectWithTag("Player").transform;
        return Physics.Raycast(ball.position, Vector3.down, out RaycastHit hit, Mathf.Infinity) ? hit.collider : null;
    }

    /// <summary>Lets the rings turn until a piece of that tag is under the ball, then taps.</summary>
    protected static Collider TapOn(string tag)
    {
        for (int frame = 0; UnderBall().tag != tag; frame++)
        {
            Assert.True(frame < 2000, "no " + tag + " piece came under the ball");
            Engine.Frame();
        }
        var piece = UnderBall();
        Tap();
        return piece;
    }

    protected static int BallIcons()
    {
        int shown = 0;
        for (int i = 0; i < 7; i++) if (gm.NoOfBalls.GetChild(i).gameObject.activeInHierarchy) shown++;
        return shown;
    }

    /// <summary>Breaks the first platform, then every ring, tapping safe pieces only.</summary>
    protected static void BreakRings(int rings)
    {
        TapOn("FirstPlatform");
        for (int r = 0; r < rings; r++)
            for (int balls = gm.NosOfBall; balls > 0; balls--) TapOn("PlatformOut");
    }
}
