/*
 * Exercises the main menu of a freshly started game. Its numbered ButtonEvent actions open and
 * close screens or quit, and the mode screen loads Classic after a fade. Settings change static
 * flags at once and are restored after a restart. The tests also check that the title colour
 * cycles and that MessageBox builds a dialog whose buttons run their actions.
 */
using System.IO;
using ChromaCore.Settings;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests : GameTest
{
    [Theory]
    [InlineData(2, 3, "SettingsScreen")]
    [InlineData(7, 8, "Info Screen")]
    [InlineData(5, 6, "Mode Screen")]
    public void ScreensOpenAndClose(int open, int close, string screen)
    {
        // The screens are siblings of the settings screen, so each one is found by name under the
        // same parent.
        GameObject screenObject = Get<MainMenu>("Main Menu").settingScreen.transform.parent.Find(screen).gameObject;
        Run($"send \"Main Menu\" ButtonEvent {open}", "frames 1");
        Assert.True(screenObject.activeSelf);
        Assert.True(screenObject.GetComponent<Animator>().GetBool("Open"));

        // Closing clears the animator's Open flag first, and the screen stays active for a while.
        // It is deactivated between 5 and 12 frames after the close.
        Run($"send \"Main Menu\" ButtonEvent {close}", "frames 5");
        Assert.False(screenObject.GetComponent<Animator>().GetBool("Open"));
        Assert.True(screenObject.activeSelf);
        Frames(7);
        Assert.False(screenObject.activeSelf);
    }

    [Fact]
    public void QuitEndsTheGame()
    {
        Run("send \"Main Menu\" ButtonEvent 4");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void ModeScreenLoadsClassicAfterTheFade()
    {
        // The fade takes more than 25 and at most 28 frames before Classic becomes the active
        // scene, which is why OpenMode waits 30.
        Run("send \"Main Menu\" ButtonEvent 5", "frames 1", "click Classic", "frames 25");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Frames(3);
        Assert.Equal("Classic", SceneManager.GetActiveScene().name);
        Assert.NotNull(Find("Game Manager"));
    }

    [Fact]
    public void SettingsApplyAtOnceAndLoadAtTheNextStart()
    {
        Run("send \"Main Menu\" ButtonEvent 2", "frames 1", "toggle \"RGB Player Toggle\" on", "toggle \"Debug Mode Toggle\" on");
        Assert.True(CharCustom.rgb);
        Assert.True(ChromaCore.Debugger.Menu.enable);

        AudioSource tester = Get<AudioSource>("Volume Test Sound");
        // Stopping the sound first makes isPlaying meaningful, because the stub keeps it true
        // after any earlier Play. Moving the slider to 0.25 then plays the sound at that volume.
        tester.Stop();
        Run("slider \"Volume Slider\" 0.25");
        Assert.True(tester.isPlaying);
        Assert.Equal(0.25f, tester.volume);

        // The statics are reset by hand, so only a fresh Program.Start reading the saved settings
        // under dataPath can turn them back on.
        CharCustom.rgb = SettingLoader.rgbPlayer = false;
        ChromaCore.Debugger.Menu.enable = false;
        SettingLoader.sfxVolume = 1;
        Program.Start(dataPath);
        Assert.True(CharCustom.rgb);
        Assert.True(ChromaCore.Debugger.Menu.enable);
        Assert.Equal(0.25f, SettingLoader.sfxVolume);
    }

    [Fact]
    public void TitleTextCyclesItsColour()
    {
        Frames(2);
        Color before = Get<TMP_Text>("Title").color;
        Frames(1);
        Color after = Get<TMP_Text>("Title").color;
        Assert.NotEqual((before.r, before.g), (after.r, after.g));
    }

    [Fact]
    public void MessageBoxButtonsRunTheirActionAndClose()
    {
        bool clicked = false;
        // A button's action may be null. Child 3 is the second button, which shows "No" at
        // anchored position (80, -45).
        new MessageBox("Title", "Text", new[] { "Yes", "No" }, new UnityAction[] { () => clicked = true, null });
        GameObject box = Find("Message Box(Clone)");
        Assert.Same(Find("System Canvas").transform, box.transform.parent);
        Assert.Equal("Title", box.transform.GetChild(0).GetComponent<TMP_Text>().text);
        Assert.Equal("Text", box.transform.GetChild(1).GetComponent<TMP_Text>().text);
        Assert.Equal("No", box.transform.GetChild(3).GetComponentInChildren<TMP_Text>().text);
        Assert.Equal(new Vector2(80, -45), box.transform.GetChild(3).GetComponent<RectTransform>().anchoredPosition);

        // The click reaches the Yes button, since clicked becomes true, and the box is gone after
        // one frame.
        Run("click \"Message Button(Clone)\"", "frames 1");
        Assert.True(clicked);
        Assert.Null(Find("Message Box(Clone)"));
    }
}
