/*
 * Checks the Discord status: with a process named Discord running, it follows the main menu, the
 * Classic scene and level changes; with none, the controller object is gone after one frame. The
 * first test kills that process in finally, even when an assertion fails.
 */
using System.Diagnostics;
using System.IO;
using Discord;
using UnityEngine.SceneManagement;
using Xunit;

public class RichPresenceTests : GameTest
{
    [Fact]
    public void StatusFollowsScenesAndClassicLevelsWhileDiscordRuns()
    {
        string exe = Path.Combine(dataPath, "Discord");
        // Copying sleep gives a harmless process named Discord, and the argument 60 keeps it alive
        // for sixty seconds.
        File.Copy("/bin/sleep", exe);
        using Process client = Process.Start(exe, "60");
        try
        {
            Program.Start(dataPath);
            Frames(1);
            DiscordController controller = Get<DiscordController>("Discord Controller");
            ActivityManager status = controller.discord.GetActivityManager();
            Assert.Equal("In the main menu", status.current.State);

            Run("send \"Main Menu\" ButtonEvent 5", "frames 1", "click Classic");
            while (SceneManager.GetActiveScene().name != "Classic") Frames(1);
            Assert.Same(controller, Get<DiscordController>("Discord Controller"));
            Assert.Equal(("Playing classic", "Classic"), (status.current.State, status.current.Assets.SmallText));

            // Details names the level only after one more frame.
            Frames(1);
            Assert.Equal(("Playing classic", "Level 1", "Playing"), (status.current.State, status.current.Details, status.current.Assets.SmallText));
            Get<ChromaCore.Game.LevelManager>("Game Manager").ChangeLevels();
            Assert.Equal("Portals", status.current.Details);
        }
        finally
        {
            client.Kill();
        }
    }

    [Fact]
    public void ControllerRemovesItselfWithoutDiscord()
    {
        Frames(1);
        Assert.Null(Find("Discord Controller"));
    }
}
