global using static Session;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A run of the game as README starts it, in a fresh save folder, with its console output.</summary>
public sealed class Session : IDisposable
{
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;
    public readonly string SaveFolder;

    public Session(string saveFolder = null, string feed = null)
    {
        SaveFolder = saveFolder ?? Path.Combine(Path.GetTempPath(), "zombie-tests-" + Guid.NewGuid().ToString("N"));
        Console.SetOut(output);
        Host.Start(SaveFolder, feed);
    }

    /// <summary>Runs typed commands; returns what they printed.</summary>
    public string Run(params string[] commands)
    {
        int from = output.GetStringBuilder().Length;
        foreach (var c in commands) Host.Execute(c);
        return output.ToString().Substring(from);
    }

    public string Output => output.ToString();
    public static string Text(string path) => Host.Find(path).GetComponent<TMPro.TextMeshProUGUI>().text;
    public static GameObject Find(string path) => Host.Find(path);
    public static bool Active(string path) => Host.AllActive().Any(go => Host.Matches(go, path));
    public DataManager Data => DataManager.instance;

    /// <summary>A save made by a first run changed by edit; the game then starts again on it.</summary>
    public static Session WithSave(System.Action<DataManager> edit)
    {
        var first = new Session().ToMenu();
        edit(first.Data);
        first.Data.SaveData();
        first.Dispose();
        return new Session(first.SaveFolder);
    }

    /// <summary>Splash to the menu's landing screen.</summary>
    public Session ToMenu() { Run("wait 1"); return this; }

    /// <summary>From the menu into a level by its number, through chapter, play and begin.</summary>
    public Session ToLevel(int level)
    {
        ToMenu();
        Run("press OnChapterClicked " + level / 5);
        if (!Objects().Any(o => o.name == "PlayButton")) Run("press OnChapterClicked " + level / 5);
        Run("press OnLevelClick " + level, "press PlayButton", "wait 2", "press BeginButton", "wait 3");
        return this;
    }

    /// <summary>Runs frames until done holds, for at most the given game seconds.</summary>
    public bool WaitUntil(Func<bool> done, float seconds)
    {
        for (float t = 0; t < seconds && !done(); t += 0.1f) Host.Execute("wait 0.1");
        return done();
    }

    /// <summary>Every active object of the scene.</summary>
    public static IEnumerable<GameObject> Objects() => Host.AllActive();
    public static List<TargetScript> Zombies() => Objects().Select(o => o.GetComponent<TargetScript>()).Where(z => z != null).ToList();

    /// <summary>A pooled zombie placed and woken by the test, as a spawn point does.</summary>
    public static TargetScript Place(string tag, Vector3 position)
    {
        var zombie = ObjectPooler.SharedInstance.GetPooledObject(tag);
        zombie.transform.position = position;
        zombie.SetActive(true);
        return zombie.GetComponent<TargetScript>();
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Assert.DoesNotContain("Exception:", output.ToString());
    }
}
