using System;
using System.Diagnostics;
using System.IO;
using Play;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game, booted once per test process by the host code that example/Play uses, on a fresh
/// temporary profile folder; and the built Play program, for what spans two starts.
/// </summary>
public static class Game
{
    public static readonly string Profile = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
    static readonly StringWriter output = new StringWriter();

    static Game()
    {
        Console.SetOut(TextWriter.Synchronized(output));
        PlayHost.Start(Profile);
    }

    /// <summary>
    /// Runs typed commands, as a player types them into Play; returns what the game printed meanwhile.
    /// </summary>
    public static string Run(params string[] lines)
    {
        output.GetStringBuilder().Clear();
        foreach (string line in lines) PlayHost.Run(line);
        return output.ToString();
    }

    /// <summary>
    /// What the game printed while the action ran.
    /// </summary>
    public static string Printed(Action action)
    {
        output.GetStringBuilder().Clear();
        action();
        return output.ToString();
    }

    /// <summary>
    /// Loads a scene (through the loading screen for "Levels" when a mode is given) and lets it open.
    /// </summary>
    public static void Load(string scene)
    {
        EngineHost.QuitRequested = false;
        SceneManager.LoadScene(scene);
        Run("wait 2.5");
    }

    public static GameObject Find(string name)
    {
        return PlayHost.Find(name);
    }

    public static T Get<T>(string name) where T : Component
    {
        return Find(name).GetComponent<T>();
    }

    public static string Text(string name)
    {
        return Get<Text>(name).text;
    }

    /// <summary>
    /// A new game of the given mode, started from the main menu as a player starts it.
    /// </summary>
    public static void NewGame(string difficulty, bool infinity = false)
    {
        Load("MainMenu");
        Run("click Play", "wait 2", "click NewGame", "wait 2", "set Infinity " + infinity.ToString().ToLower());
        if (!infinity) Run("set " + difficulty + " true");
        Run("wait 2", "click PlayGame", "wait 2");
    }

    /// <summary>
    /// Places a prefab's clone where the job needs it (e.g. a pick-up under the craft).
    /// </summary>
    public static Item Spawn(string prefab, Vector3 at)
    {
        return UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/" + prefab), at, Quaternion.identity).GetComponent<Item>();
    }

    /// <summary>
    /// Runs the built Play program with HOME set to home, feeding the commands on stdin; returns its
    /// output (stdout, then stderr).
    /// </summary>
    public static string RunPlay(string home, params string[] lines)
    {
        return RunProgram(AppContext.BaseDirectory, home, lines);
    }

    public static string RunProgram(string folder, string home, params string[] lines)
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(folder, "Play.dll") + "\"")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            WorkingDirectory = folder,
        };
        start.Environment["HOME"] = home;
        using (Process process = Process.Start(start))
        {
            process.StandardInput.Write(string.Join("\n", lines) + "\n");
            process.StandardInput.Close();
            string stderr = null;
            process.ErrorDataReceived += (s, e) => { if (e.Data != null) stderr += e.Data + "\n"; };
            process.BeginErrorReadLine();
            string stdout = process.StandardOutput.ReadToEnd();
            Assert.True(process.WaitForExit(120000), "Play did not end");
            process.WaitForExit();
            return stdout + stderr;
        }
    }
}
