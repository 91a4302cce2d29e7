using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays the game through the host in a fresh working folder holding a copy of the shipped data files.
public abstract class GameTest : IDisposable
{
    protected StringWriter output = new StringWriter();
    string folder = Path.Combine(Path.GetTempPath(), "filloflight-" + Guid.NewGuid());

    protected GameTest()
    {
        foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Assets"), "*", SearchOption.AllDirectories))
        {
            string copy = Path.Combine(folder, Path.GetRelativePath(AppContext.BaseDirectory, file));
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.Copy(file, copy);
        }
        // Each test gets its own copy of Assets, because the game writes levels and
        // PlayerPrefs.txt relative to the working folder.
        Directory.SetCurrentDirectory(folder);
        Console.SetOut(output);
        // These static fields keep their values from the previous test, so they are set before the
        // host starts.
        GameControl.mute = false;
        GameControl.last_press = 0;
        GameControl.levelNumber = 1;
        Host.Start();
    }

    public void Dispose()
    {
        // The folder is left first, because Windows will not delete the working folder.
        Directory.SetCurrentDirectory(AppContext.BaseDirectory);
        Directory.Delete(folder, true);
    }

    protected static void Do(params string[] commands)
    {
        foreach (string command in commands)
            Host.Do(command);
    }

    protected static GameControl Game
    {
        get { return GameObject.Find("GameControl").GetComponent<GameControl>(); }
    }

    protected static string Text(string name)
    {
        return GameObject.Find(name).GetComponent<SpriteText>().Text;
    }

    protected static bool Shown(string name)
    {
        GameObject obj = GameObject.Find(name);
        return obj != null && obj.renderer.enabled;
    }

    // The board as the host shows it, its rows joined.
    protected static string Board()
    {
        // Only lines of five or more board characters count as rows; a 5×5 board gives 25
        // characters.
        return string.Concat(Host.Show().Split(Environment.NewLine).Where(l => l.Length >= 5 && l.All(c => ".o#+-|x@^>v<S".Contains(c))));
    }

    // From the main menu to the level's first play, past its tutorial.
    protected static void OpenLevel(int level)
    {
        Do("tap Start", "wait 2");
        if (level > 21)
            Do("tap 170 0", "wait 2");
        // A page holds 21 levels in 7 columns and 3 rows, 41 apart from -120, 30. Level 23 gives n
        // = 1 and a tap at -79, 30.
        int n = (level - 1) % 21;
        Do("tap " + (-120 + 41 * (n % 7)) + " " + (30 - 41 * (n / 7)), "wait 2");
        while (Shown("bPlay"))
            Do("tap bPlay");
        Do("wait 3");
    }

    // Places the shaman, then sends him by a tap on the next cell for each move: u, d, l or r.
    protected static void Play(int start, string moves)
    {
        Do("cell " + start, "wait 1.5");
        Move(moves);
    }

    protected static void Move(string moves)
    {
        foreach (char move in moves)
        {
            int at = Board().IndexOf('S');
            // Positions index the joined rows, so up and down step by Game.Columns. With 6 columns
            // and S at 8, 'u' gives 2.
            int next = move == 'u' ? at - Game.Columns : move == 'd' ? at + Game.Columns : move == 'l' ? at - 1 : at + 1;
            Do("cell " + next, "wait 2");
        }
    }
}
