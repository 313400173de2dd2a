/*
 * Drives the level editor reached through Online Levels mode: level files are created, listed,
 * opened, edited with mouse and keys, saved on close, and playtested. Listed reads the level names
 * shown in the selector's Content list. Placed finds an object among the children of the open
 * level's Level object, or gives null when there is none. Level files written before OpenMode
 * appear in the list, and LoadLevel picks one by its index in the Save object's files.
 */
using System;
using System.IO;
using System.Linq;
using ChromaCore.Game;
using TMPro;
using UnityEngine;
using Xunit;

public class EditorTests : GameTest
{
    static string[] Listed() =>
        Enumerable.Range(0, Find("Content").transform.childCount).Select(i => Find("Content").transform.GetChild(i).GetChild(0).GetComponent<TMP_Text>().text).ToArray();

    static GameObject Placed(string name) => Find("Level").transform.Find(name)?.gameObject;

    [Fact]
    public void LevelFilesAreCreatedListedLoadedSavedAndDeleted()
    {
        OpenMode("Online Levels");
        Run("type \"Level Name Field\" first", "click \"Create Level\"", "frames 3", "type \"Level Name Field\" \"\"", "click \"Create Level\"", "frames 3");
        // An empty name creates "Unnamed". The ordinal sort puts "Unnamed" first because 'U' (85)
        // comes before 'f' (102), so the check does not depend on the list's own order.
        Assert.Equal(new[] { "Unnamed", "first" }, Listed().OrderBy(n => n, StringComparer.Ordinal));

        LoadLevel("first");
        Assert.Equal("first", Get<LevelDataStorer>("Save").sLevelText.text);
        // A newly created level has its player spawn at the origin.
        Assert.Equal(Vector3.zero, Placed("Player Spawn(Clone)").transform.position);
        Run("send Editor selectCurrentObject 4");
        // Mouse uses 108 pixels per world unit, which matches a camera at the default
        // orthographicSize of 5: 1080 / (2 × 5) = 108. So (2, 1) becomes pixel (1176, 648).
        Mouse(2, 1);
        // Object 4 is the key. Closing the level returns to the selector.
        Run("press Mouse0", "frames 2", "send Editor CloseLevel", "frames 2");
        Assert.NotNull(Find("Selector Canvas"));

        // Reloading shows the key at (2, 1, 0), so closing saved the placement.
        LoadLevel("first");
        Assert.Equal(new Vector3(2, 1, 0), Placed("Key(Clone)").transform.position);

        // Each Delete Level click removes one listed level. The third click finds the list already
        // empty and leaves it that way.
        Run("send Editor CloseLevel", "frames 2", "click \"Delete Level\"", "frames 2");
        Assert.Equal(new[] { "Unnamed" }, Listed());
        Run("click \"Delete Level\"", "frames 2", "click \"Delete Level\"", "frames 2");
        Assert.Empty(Listed());
    }

    [Fact]
    public void BlocksArePlacedDrawnSelectedChangedAndMoved()
    {
        // The empty level file is written before the editor opens so that it is listed.
        SaveLevelFile("edit");
        OpenMode("Online Levels");
        LoadLevel("edit");

        Run("send Editor selectCurrentObject 4");
        Mouse(2, 1);
        Run("press Mouse0", "frames 1");
        GameObject key = Placed("Key(Clone)");
        Assert.Equal(new Vector3(2, 1, 0), key.transform.position);

        // Object 0 is a block drawn by dragging. Dragging from (0, -2) to (4, -3) centres it at
        // the midpoint (2, -2.5) with size 4 by 1. The sizes are compared as absolute values, so
        // their sign is not checked.
        Run("send Editor selectCurrentObject 0");
        Mouse(0, -2);
        Run("hold Mouse0", "frames 1");
        Mouse(4, -3);
        Run("frames 2", "release Mouse0", "frames 2");
        GameObject block = Placed("Block(Clone)");
        Assert.Equal(2, block.transform.position.x, 3);
        Assert.Equal(-2.5f, block.transform.position.y, 3);
        Vector2 size = block.GetComponent<SpriteRenderer>().size;
        Assert.Equal((4f, 1f), (Math.Abs(size.x), Math.Abs(size.y)));
        Mouse(-3, 3);
        Run("press Mouse0", "frames 3");
        Assert.Equal(3, Find("Level").transform.childCount);

        // Mode 0 selects. Clicking the key fills the property panel with its name, its position
        // and its special id.
        Run("send Editor ChangeMode 0");
        Mouse(2, 1);
        Run("press Mouse0", "frames 2");
        Assert.Equal(("Key", "Position: 2 1", "0"), (Get<TMP_Text>("Property Name").text, Get<TMP_Text>("Property Position").text, Get<TMP_InputField>("Special Id").text));
        // Turning collision off makes the key's collider a trigger, and R rotates the selection by
        // 90 degrees.
        Run("type \"Special Id\" 5", "toggle \"Collision Toggle\" off", "press R", "frames 1");
        Assert.Equal(5, key.GetComponent<Key>().id);
        Assert.True(key.GetComponent<Collider2D>().isTrigger);
        Assert.Equal(90, key.transform.eulerAngles.z, 3);

        // Ctrl+C copies the key and Ctrl+V pastes it at the mouse as Key(Clone)(Clone). Delete
        // then removes the selected original, and its property panel goes with it.
        Run("hold LeftControl", "press C", "frames 1");
        Mouse(-2, 2);
        Run("press V", "frames 1", "release LeftControl", "press Delete", "frames 2");
        Assert.Equal(new Vector3(-2, 2, 0), Placed("Key(Clone)(Clone)").transform.position);
        Assert.True(key == null);
        Assert.Null(Find("Special Id"));

        // Mode 2 moves objects. Dragging from the block's centre (2, -2.5) to (3, -1.5) shifts it
        // one unit along each axis.
        Run("send Editor ChangeMode 2");
        Mouse(2, -2.5f);
        Run("hold Mouse0", "frames 1");
        Mouse(3, -1.5f);
        Run("frames 1", "release Mouse0", "frames 1");
        Assert.Equal(3, block.transform.position.x, 3);
        Assert.Equal(-1.5f, block.transform.position.y, 3);
    }

    [Fact]
    public void EscapeTakesTheThumbnailF2TogglesToolsAndCloseSaves()
    {
        SaveLevelFile("menus");
        OpenMode("Online Levels");
        LoadLevel("menus");

        // Escape saves the level's thumbnail as Levels/Thumbnails/<name>.png under the data path
        // and opens the escape menu.
        Run("press Escape", "frames 3");
        string thumbnail = Path.Combine(dataPath, "Levels", "Thumbnails", "menus.png");
        Assert.True(File.Exists(thumbnail));
        Assert.NotNull(Find("Escape Menu"));
        Run("press Escape", "frames 1");
        Assert.Null(Find("Escape Menu"));

        // F2 hides the tools panel and relabels its button "Show Tools". A second press shows the
        // panel again.
        Run("press F2", "frames 1");
        Assert.Null(Find("Tools"));
        Assert.Equal("Show Tools", Get<TMP_Text>("Tools Text").text);
        Run("press F2", "frames 1");
        Assert.NotNull(Find("Tools"));

        Mouse(1, 1);
        // Object 3 is placed at (1, 1), then the level is closed from the escape menu. The saved
        // file then holds exactly that one object, and bypassTime is false afterwards.
        Run("send Editor selectCurrentObject 3", "press Mouse0", "frames 1", "press Escape", "frames 3", "click \"Close Level\"", "frames 2");
        Assert.NotNull(Find("Selector Canvas"));
        Assert.Null(Find("Escape Menu"));
        Assert.False(EditorTester.bypassTime);
        Assert.Single(EditorSaveSystem.LoadData(Path.Combine(dataPath, "Levels", "menus.level")).objects);
    }

    [Fact]
    public void PlaytestStartsAtTheSpawnEndsAndPutsObjectsBack()
    {
        // The level has a 10 by 1 floor centred at (2, -2) that spans x -3 to 7. It also has a key
        // (4), a door (2) at x = 4, an end portal (3) at x = 6, object 6 left of the spawn, and a
        // box (8).
        SaveLevelFile("play", Saved(0, 2, -2, 10, 1), Saved(4, 1.5f, -1.25f, 0.5f, 0.5f), Saved(2, 4, 0, 1, 3),
            Saved(3, 6, -1), Saved(6, -1.5f, -1.25f, 0.5f, 0.5f), Saved(8, -3, -1));
        OpenMode("Online Levels");
        LoadLevel("play");
        GameObject key = Placed("Key(Clone)"), door = Placed("Door(Clone)"), box = Placed("Box(Clone)");
        Vector3 boxStart = box.transform.position;

        // P toggles the playtest. The player appears at the file's spawn, the origin, and a second
        // P removes it.
        Run("press P", "frames 1");
        Assert.Equal(Vector3.zero, Find("Player(Clone)").transform.position);
        Run("press P", "frames 2");
        Assert.Null(Find("Player(Clone)"));

        // After 30 frames the player stands on the floor at y = -1. The box is moved by hand
        // mid-run so that its return to boxStart can be checked when the run ends.
        Run("press P", "frames 30");
        Assert.Equal(-1, Find("Player(Clone)").transform.position.y, 2);
        box.transform.position = new Vector3(-3, 4, 0);
        // Walking right takes the key, passes the door and reaches the end portal, which ends the
        // playtest. Afterwards the key and door are active again and the box is back in place.
        Run("hold D");
        for (int i = 0; i < 100 && Find("Player(Clone)") != null; i++) Frames(1);
        Run("release D", "frames 2");
        Assert.Null(Find("Player(Clone)"));
        Assert.True(key.activeSelf && door.activeSelf);
        Assert.Equal(boxStart, box.transform.position);

        // Walking left into object 6 ends the playtest within 15 frames.
        Run("press P", "frames 2", "hold A", "frames 15", "release A");
        Assert.Null(Find("Player(Clone)"));

        Run("press P", "frames 2");
        // Moving the player past the floor's right end at x = 7 makes it fall, and the playtest
        // ends within 60 frames.
        Find("Player(Clone)").transform.position = new Vector3(20, 0, 0);
        Frames(60);
        Assert.Null(Find("Player(Clone)"));
    }
}
