// The one test helper: each test launches a fresh game, as the start does, with the engine's and
// the game's static state at their start values, a new data folder and the output captured.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    static StringWriter output;
    static System.Collections.Generic.Dictionary<FieldInfo, object> initial;

    public static string Data { get; private set; }

    /// <summary>Launches the game; data names the folder of an earlier launch to reuse.</summary>
    public static string Launch(string country = "US", string data = null, int seed = 1)
    {
        if (initial == null)
        {
            var types = typeof(CmnMng).Assembly.GetTypes()
                .Concat(typeof(iTween).Assembly.GetTypes().Where(t => t.Namespace == null || !t.Namespace.StartsWith("UnityEngine")));
            initial = types.Where(t => !t.ContainsGenericParameters)
                .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .Where(f => !f.IsLiteral && !f.IsInitOnly)
                .ToDictionary(f => f, f => f.GetValue(null));
        }
        foreach (var field in initial)
        {
            object value = field.Value;
            if (value is Array array) value = array.Clone();
            else if (value is System.Collections.ICollection) value = Activator.CreateInstance(value.GetType(), value);
            field.Key.SetValue(null, value);
        }
        output = new StringWriter();
        Console.SetOut(output);
        Data = data ?? Directory.CreateTempSubdirectory("mofu").FullName;
        Host.Start(Data, country, seed);
        return output.ToString();
    }

    /// <summary>Runs the start's commands; returns what they printed.</summary>
    public static string Do(params string[] commands)
    {
        int mark = output.GetStringBuilder().Length;
        foreach (string command in commands) Host.Execute(command);
        return output.ToString().Substring(mark);
    }

    public static string Output { get { return output.ToString(); } }

    /// <summary>What the action printed.</summary>
    public static string Since(Action action)
    {
        int mark = Output.Length;
        action();
        return Output.Substring(mark);
    }

    public static GameObject Find(string name) { return GameObject.Find(name); }

    public static T Get<T>(string name) { return GameObject.Find(name).GetComponent<T>(); }

    /// <summary>From launch to the start menu.</summary>
    public static void ToStartMenu()
    {
        Do("wait 3", "tap StartButton", "wait 5");
    }
}
