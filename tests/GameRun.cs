using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One launch of the game through the start's own Launch and Execute, in a fresh save folder, with
/// the static state a new process would have. Collects what the host reports.
/// </summary>
public sealed class GameRun : IDisposable
{
    static Dictionary<FieldInfo, object> s_statics;

    public readonly string Data = Path.Combine(Path.GetTempPath(), "rocket-test-" + Guid.NewGuid().ToString("N"));
    public readonly List<string> Lines = new List<string>();

    /// <summary>prefs: saved progress as a returning player has it, key and value pairs.</summary>
    public GameRun(string prefs = "", RuntimePlatform platform = RuntimePlatform.Android, bool seenTutorials = true)
    {
        RestoreStatics();
        Directory.CreateDirectory(Data);
        if (seenTutorials) prefs = "TutorialShownHowToPlay 1\nTutorialShownMarsUnlock 1\n" + prefs;
        File.WriteAllLines(Path.Combine(Data, "PlayerPrefs.txt"),
            prefs.Split('\n').Where(l => l.Trim().Length > 0).Select(l => string.Join("\t", l.Trim().Split(new[] { ' ' }, 2))));
        Player.Output = Lines.Add;
        UnityEngine.Random.InitState(7);
        Program.Launch(Data, platform);
    }

    /// <summary>Runs typed commands, one a line, and returns what was reported meanwhile.</summary>
    public List<string> Do(params string[] commands)
    {
        int from = Lines.Count;
        foreach (string c in commands) Assert.True(Program.Execute(c), c);
        return Lines.Skip(from).ToList();
    }

    /// <summary>The active texts, as the screen command prints them.</summary>
    public List<string> Screen() { return Do("screen"); }

    /// <summary>A well-flown rocket: every stage tapped in its perfect window.</summary>
    public List<string> Fly(int stages, float after = 40)
    {
        List<string> commands = new List<string> { "click StartIgnition", "wait 5.24", "tap" };
        for (int i = 1; i < stages; i++) commands.AddRange(new[] { "wait 2.94", "tap" });
        commands.Add("wait " + after);
        return Do(commands.ToArray());
    }

    public string Pref(string key)
    {
        string line = File.ReadAllLines(Path.Combine(Data, "PlayerPrefs.txt")).FirstOrDefault(l => l.StartsWith(key + "\t"));
        return line == null ? null : line.Substring(key.Length + 1);
    }

    public void Dispose()
    {
        Player.Output = Console.WriteLine;
        Assert.Equal(0, Player.ErrorCount);
        Directory.Delete(Data, true);
    }

    /// <summary>Every static field of the game, the start and the stand-ins back to its launch value.</summary>
    static void RestoreStatics()
    {
        Assembly[] assemblies = { typeof(GameManager).Assembly, typeof(Player).Assembly, typeof(Program).Assembly };
        IEnumerable<FieldInfo> fields = assemblies.SelectMany(a => a.GetTypes())
            .Where(t => !t.ContainsGenericParameters)
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            .Where(f => !f.IsLiteral && !f.IsInitOnly);
        if (s_statics == null)
        {
            s_statics = new Dictionary<FieldInfo, object>();
            foreach (FieldInfo f in fields) s_statics[f] = Copy(f.GetValue(null));
        }
        foreach (KeyValuePair<FieldInfo, object> pair in s_statics) pair.Key.SetValue(null, Copy(pair.Value));
    }

    static object Copy(object value)
    {
        return value is IList && value.GetType().IsGenericType ? Activator.CreateInstance(value.GetType(), value) : value;
    }
}
