using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts as a fresh run of the game: statics as after a domain reload, a clean
/// engine, a temporary PlayerPrefs file and the printed lines captured.</summary>
public abstract class GameTest : IDisposable
{
    static Dictionary<FieldInfo, object> initialStatics;
    readonly string prefs = Path.GetTempFileName();
    readonly StringWriter output = new StringWriter();

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS", prefs);
        Console.SetOut(output);
        NewRun();
    }

    protected string Printed { get { return output.ToString(); } }

    /// <summary>Starts the game as a new process would, keeping the saved preferences.</summary>
    protected void NewRun()
    {
        if (initialStatics == null)
            initialStatics = new[] { typeof(Ball), typeof(Host) }.SelectMany(t => t.Assembly.GetTypes()).Where(t => !t.ContainsGenericParameters)
                .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)).Where(f => !f.IsInitOnly && !f.IsLiteral)
                .ToDictionary(f => f, f => f.GetValue(null));
        foreach (var field in initialStatics)
            field.Key.SetValue(null, field.Value);
        Host.Reset();
        Scenes.Start();
    }

    protected static void Run(params string[] commands)
    {
        foreach (string command in commands)
            Program.Run(command);
    }

    protected static GameObject Obj(string name)
    {
        return Host.Objects.Last(g => g.name == name);
    }

    protected static T Get<T>(string name)
    {
        return Obj(name).GetComponent<T>();
    }

    protected static T Find<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectsOfType<T>(true).Single();
    }

    protected static Ball TheBall { get { return UnityEngine.Object.FindObjectOfType<Ball>(); } }

    public void Dispose()
    {
        Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
        File.Delete(prefs);
        Assert.True(Host.Errors.Count == 0, string.Join("\n", Host.Errors));
    }
}
