/*
 * Plays Classic mode through the game's text commands. Each test opens Classic from the main menu
 * with StartClassic, then drives keys, frames and sends, and checks scene objects, the player's
 * Movement and the LevelManager. Every test calls StartClassic first, because Find, Get and
 * PlayerPosition look up Classic scene objects by name. Levels appear as "Level N(Clone)" objects,
 * and both levels put the player at (-6, -1, 0).
 */
using ChromaCore.Game;
using ChromaCore.Player;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ClassicTests : GameTest
{
    /// <summary>Switches the named settings on in the menu, then opens Classic from the mode screen.</summary>
    static void StartClassic(params string[] togglesOn)
    {
        // ButtonEvent 2 opens the settings screen, where the named toggles are. As MenuTests
        // shows, a toggle there takes effect at once, so these settings are already on when
        // Classic loads.
        Run("send \"Main Menu\" ButtonEvent 2", "frames 1");
        foreach (string toggle in togglesOn) Run($"toggle \"{toggle}\" on");
        OpenMode("Classic");
    }

    static Vector3 PlayerPosition => Find("Player").transform.position;

    /// <summary>
    /// Holds the key and steps one frame at a time until done is true or maxFrames frames have
    /// passed. It releases the key before asserting, so a failed wait still leaves the key up. A
    /// condition that first holds after 37 frames costs 37 steps, and done is checked once more at
    /// the end.
    /// </summary>
    static void HoldUntil(string key, System.Func<bool> done, int maxFrames = 200)
    {
        Run("hold " + key);
        for (int i = 0; i < maxFrames && !done(); i++) Frames(1);
        Run("release " + key);
        Assert.True(done());
    }

    [Fact]
    public void LevelsLoadInOrderAndThePlayerMovesAndJumps()
    {
        StartClassic();
        Assert.Equal("Level 1", Get<TMP_Text>("Level Text").text);
        Assert.Equal(new Vector3(-6, -1, 0), PlayerPosition);

        // Ten frames of D must carry the player more than 0.8 units right of the spawn at x = -6.
        Run("hold D", "frames 10", "release D");
        Assert.True(PlayerPosition.x > -5.2f);

        Movement movement = Get<Movement>("Player");
        // Twelve frames after the first press the player is still airborne with jumpCount 1. The
        // second press, three frames later, is a double jump with upward speed above 5.
        Run("press W", "frames 12");
        Assert.Equal(1, movement.jumpCount);
        float height = PlayerPosition.y;
        Run("press W", "frames 3");
        Assert.Equal(2, movement.jumpCount);
        Assert.True(movement.rb.velocity.y > 5);
        // A third press, nine frames after the second, leaves jumpCount at 2, so two jumps are the
        // most before landing.
        Run("frames 6", "press W", "frames 1");
        Assert.Equal(2, movement.jumpCount);
        // After 200 frames the player has landed, which resets jumpCount to 0 and puts y back at
        // the ground height -1, to two decimal places.
        Frames(200);
        Assert.Equal(0, movement.jumpCount);
        Assert.Equal(-1, PlayerPosition.y, 2);

        // Walking right through the end of level 1 loads level 2. Its title marks it as the last
        // level, and its spawn matches level 1's.
        HoldUntil("D", () => Find("Level 2(Clone)") != null);
        Assert.Equal("Portals [Last Level]", Get<TMP_Text>("Level Text").text);
        Assert.Equal(new Vector3(-6, -1, 0), PlayerPosition);

        // Finishing the last level returns to the Menu scene, with up to 300 frames allowed.
        HoldUntil("D", () => SceneManager.GetActiveScene().name == "Menu", 300);
    }

    [Fact]
    public void ChangeLevelsByIdLoadsThatLevelAndPastTheLastGoesToMenu()
    {
        StartClassic();
        // The argument is a zero-based index: 1 picks the second level, which LevelManager reports
        // as currentLevel 2.
        Run("send \"Game Manager\" ChangeLevels 1", "frames 1");
        Assert.Equal("Portals [Last Level]", Get<TMP_Text>("Level Text").text);
        Assert.Equal(2, Get<LevelManager>("Game Manager").currentLevel);

        // Going back to index 0 must also remove the level 2 instance, not only add level 1.
        Run("send \"Game Manager\" ChangeLevels 0", "frames 1");
        Assert.NotNull(Find("Level 1(Clone)"));
        Assert.Null(Find("Level 2(Clone)"));
        Assert.Equal("Level 1", Get<TMP_Text>("Level Text").text);

        // Index 2 is past both levels, so the game goes to the Menu scene, with 30 frames allowed
        // for the change.
        Run("send \"Game Manager\" ChangeLevels 2", "frames 30");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void SpikeRestartsTheLevelAndRisingLavaStops()
    {
        StartClassic();
        AudioSource death = Find("Death Sound").GetComponent<AudioSource>();
        // Walking left from the spawn reaches a spike within 40 frames. Death is detected by the
        // player's sprite being disabled.
        HoldUntil("A", () => !Get<SpriteRenderer>("Player").enabled, 40);
        // The stub's isPlaying stays true after Play until Stop, so this only proves the death
        // sound was started.
        Assert.True(death.isPlaying);
        Assert.True(Get<ParticleSystem>("Death Particles").isPlaying);
        Assert.False(Get<Movement>("Player").enabled);

        // After 55 frames the player is back at the spawn with spawn particles. After 30 more, the
        // sprite and movement are both enabled again.
        Frames(55);
        Assert.Equal(new Vector3(-6, -1, 0), PlayerPosition);
        Assert.True(Get<ParticleSystem>("Spawn Particles").isPlaying);
        Frames(30);
        Assert.True(Get<SpriteRenderer>("Player").enabled && Get<Movement>("Player").enabled);

        // ChangeLevels with no argument moves to the next level. The lava is sampled after 60 and
        // after 80 frames, and finding it in the same narrow band both times shows it has stopped
        // moving.
        Get<LevelManager>("Game Manager").ChangeLevels();
        Frames(60);
        Transform lava = Find("Level 2(Clone)").transform.Find("Lava");
        Assert.InRange(lava.position.y, -3f, -2.9f);
        Frames(20);
        Assert.InRange(lava.position.y, -3f, -2.9f);
    }

    [Fact]
    public void KeyOpensItsDoor()
    {
        StartClassic();
        GameObject key = Find("Key"), door = Find("Door");
        // The key lies right of the spawn. Picking it up deactivates both the key and its door.
        HoldUntil("D", () => !key.activeSelf, 60);
        Assert.False(door.activeSelf);
        Assert.True(Find("Key Sound").GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void ButtonBoxPortalAndCoinInTheSecondLevel()
    {
        StartClassic();
        Get<LevelManager>("Game Manager").ChangeLevels();
        // One frame lets the level instance appear before its door, box and coin are looked up by
        // name.
        Frames(1);
        GameObject door = Find("Door"), box = Find("Box"), coin = Find("Coin");
        // After 60 frames the box sound has played and the door is inactive, meaning open. The
        // door is still open 20 frames later.
        Frames(60);
        Assert.True(Find("Box Sound").GetComponent<AudioSource>().isPlaying);
        Assert.False(door.activeSelf);
        Frames(20);
        Assert.False(door.activeSelf);

        // Walking left collects the coin, then pushes the box past x = -11. Three frames after
        // that the door is active again.
        HoldUntil("A", () => !coin.activeSelf, 30);
        HoldUntil("A", () => box.transform.position.x < -11, 90);
        Frames(3);
        Assert.True(door.activeSelf);

        // Crossing x = 0 to the right ends at about (9.5, -1), checked to one decimal place, so
        // the player is carried well past where walking alone would stop.
        HoldUntil("D", () => PlayerPosition.x > 0, 120);
        Assert.Equal(9.5f, PlayerPosition.x, 1);
        Assert.Equal(-1f, PlayerPosition.y, 1);
    }

    [Fact]
    public void EscapePausesAndGoToMenuLeaves()
    {
        StartClassic();
        // Escape opens the pause menu, sets timeScale to 0 and shows the cursor. A second Escape
        // resumes at timeScale 1.
        Run("press Escape", "frames 2");
        Assert.True(Find("Pause Menu").activeSelf);
        Assert.Equal(0, Time.timeScale);
        Assert.True(Cursor.visible);
        Run("press Escape", "frames 2");
        Assert.Equal(1, Time.timeScale);

        // Leaving from the pause menu is given 30 frames for the scene change.
        Run("press Escape", "frames 2", "click \"Go To Menu\"", "frames 30");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void DebugMenuShowsWhileHeldAndRunsItsTools()
    {
        // Debug mode has to be switched on in settings before Classic starts. The debug menu
        // exists only while RightShift is held.
        StartClassic("Debug Mode Toggle");
        Run("hold RightShift", "frames 1");
        Assert.True(Find("Debug Menu") != null);
        // LoadLevel is sent with the Level Input field set to 1, and the level at that index,
        // level 2, loads. Releasing RightShift removes the menu.
        Run("type \"Level Input\" 1", "send Debug LoadLevel @\"Level Input\"", "release RightShift", "frames 1");
        Assert.Null(Find("Debug Menu"));
        Assert.NotNull(Find("Level 2(Clone)"));

        // The three visibility options together bring up the position readout, the gizmos and the
        // log console, which shows the logged line after one frame.
        Run("send Debug ChangeVisibility 1", "send Debug ChangeVisibility 2", "send Debug ChangeVisibility 3");
        Debug.Log("a logged line");
        Frames(1);
        Assert.StartsWith("Player position:", Get<TMP_Text>("Position Text").text);
        Assert.NotNull(Find("Gizmos"));
        Assert.Contains("a logged line", Get<TMP_Text>("Console Text").text);

        Run("send Debug NextLevel", "frames 1");
        Assert.Equal("Portals [Last Level]", Get<TMP_Text>("Level Text").text);
    }

    [Fact]
    public void RainbowPlayerChangesColourOnlyWithTheSetting()
    {
        // With the RGB setting on, the player's colour changes from one frame to the next.
        StartClassic("RGB Player Toggle");
        SpriteRenderer sprite = Get<SpriteRenderer>("Player");
        Frames(2);
        Color before = sprite.color;
        Frames(1);
        Assert.NotEqual(before.ToString(), sprite.color.ToString());

        // Clearing the static flag directly stops the cycle, and the player is white again on the
        // next frame.
        CharCustom.rgb = false;
        Frames(1);
        Assert.Equal(Color.white.ToString(), sprite.color.ToString());
    }
}
