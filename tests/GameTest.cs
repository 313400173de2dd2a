using System;
using System.IO;
using System.Linq;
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

    /// <summary>Opens a mode from the main menu's mode screen and waits out the fade.</summary>
    protected static void OpenMode(string button)
    {
        Run("send \"Main Menu\" ButtonEvent 5", "frames 1", $"click \"{button}\"", "frames 30");
        Assert.Equal(button, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    /// <summary>The mouse at a world point of the scene's camera, which looks at the origin.</summary>
    protected static void Mouse(float x, float y) =>
        Run(FormattableString.Invariant($"mouse {960 + 108 * x} {540 + 108 * y}"));

    protected static SerializableObject Saved(int id, float x, float y, float w = 1, float h = 1) =>
        new SerializableObject(new Vector2(x, y), new Vector2(w, h), Quaternion.identity, id, 0);

    /// <summary>Writes a level file, with its spawn at the origin, before the editor lists the files.</summary>
    protected void SaveLevelFile(string name, params SerializableObject[] objects)
    {
        Directory.CreateDirectory(Path.Combine(dataPath, "Levels"));
        EditorSaveSystem.SaveData(new LevelDataStorer { objects = objects, playerSpawn = new[] { 0f, 0f } }, Path.Combine(dataPath, "Levels", name + ".level"));
    }

    protected static void LoadLevel(string name)
    {
        Run($"send Save SelectLevel {Array.IndexOf(Get<LevelDataStorer>("Save").files, name)}", "click \"Load Level\"", "frames 3");
        Assert.Null(Find("Selector Canvas"));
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
