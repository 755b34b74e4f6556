/*
 * Gives each test its own save folder, a captured console and a reset Steam service, and on
 * disposal restores the console and deletes the folder. Run passes console commands to the program
 * one by one and fails the test as soon as a command's own output contains "cannot: ".
 */
using System;
using System.IO;
using Steamworks;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the example does, with its own save folder and a fresh Steam.</summary>
public abstract class Harness : IDisposable
{
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    protected readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;

    protected Harness()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
        Console.SetOut(output);
        SteamService.Reset();
        Program.RegisterScenes();
    }

    public void Dispose()
    {
        Console.SetOut(console);
        if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
    }

    protected string SavePath => Path.Combine(dataPath, "gamedata.save");

    /// <summary>Runs console commands, one a line.</summary>
    protected void Run(params string[] lines)
    {
        foreach (var line in lines)
        {
            // Marks where this command's output starts, so only its own text is checked.
            int seen = output.GetStringBuilder().Length;
            Program.Run(line);
            Assert.DoesNotContain("cannot: ", output.ToString().Substring(seen));
        }
    }

    protected static GameObject Find(string name) => GameObject.Find(name);

    protected static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();
}
