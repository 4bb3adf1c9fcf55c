using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the player on a prefs file of its own, with Debug.Log lines and player output in `log`.
public abstract class GameTest : IDisposable
{
    protected readonly StringWriter log = new StringWriter();
    protected readonly GamePlayer player;
    private readonly string prefs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
    private readonly TextWriter console = Console.Out;

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("GAME_PREFS", prefs);
        Core.ResetLabel();
        Core.storageAlarms.Clear();
        Core.msgboxOpened = false;
        Screen.SetResolution(1920, 1080, false);
        Console.SetOut(log);
        player = new GamePlayer(log);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        File.Delete(prefs);
    }

    protected void Run(params string[] lines)
    {
        foreach (string line in lines)
            player.Run(line);
    }

    // Menu, loading, then the game with the first tutorial message closed.
    protected void StartGame()
    {
        Run("click MenuManager/btnPlay", "click LoadingManager/btnStart", "click GameManager/MessageBox/btnClose");
    }

    // Puts a started module holding `stored` into slot i, as a finished build leaves it.
    protected static T Put<T>(int i, T m, int stored = 0) where T : Module
    {
        Core.slots[i] = m;
        m.index = i;
        m.Start();
        m.stored = stored;
        return m;
    }

    protected T Get<T>(string path) where T : Component
    {
        return player.Find(path).GetComponent<T>();
    }

    protected string Text(string path)
    {
        return Get<Text>(path).text;
    }

    protected bool Active(string path)
    {
        return player.Find(path).activeInHierarchy;
    }
}
