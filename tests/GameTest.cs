using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the game afresh, as the host does, in a folder of its own.</summary>
public abstract class GameTest : IDisposable
{
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        EditorMenus.inEditor = false;
        EditorTester.bypassTime = false;
        Program.Start(dataPath);
    }

    protected static void Frames(int n) => Engine.Step(n);
    protected static void Run(params string[] commands) => Array.ForEach(commands, Program.Run);
    protected static GameObject Find(string name) => GameObject.Find(name);
    protected static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();

    public void Dispose()
    {
        Engine.Quit();
        try { Directory.Delete(dataPath, true); } catch (IOException) { }
    }
}
