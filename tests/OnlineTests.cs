/*
 * Tests accounts, uploads and shared levels in Online Levels mode through its UI. Register and
 * Login fill the account windows, and MessageTitle reads and dismisses the current message box.
 * Thumbnail writes the PNG an upload needs, and Upload selects a level file and confirms the
 * upload panel when it opens. Level files are written before OpenMode so that they are listed, and
 * shared levels are read back through the Page and Entry objects.
 */
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class OnlineTests : GameTest
{
    /// <summary>
    /// Every account gets the password secret. The name is quoted so that an empty name is typed as
    /// empty, as with "" in the editor tests.
    /// </summary>
    static void Register(string email, string name) =>
        Run("click \"Open Register Window\"", $"type \"Register Email\" {email}", "type \"Register Password\" secret", $"type \"Register Name\" \"{name}\"", "click Register", "frames 1");

    static void Login(string email, string password, bool remember) =>
        Run("click \"Open Login Window\"", $"type \"Login Email\" {email}", $"type \"Login Password\" {password}", $"toggle \"Remember Me\" {(remember ? "on" : "off")}", "click \"Log In\"", "frames 1");

    static string MessageTitle()
    {
        // Returns null when no box is shown, but the click on a message button runs either way.
        string title = Find("Message Box(Clone)")?.transform.GetChild(0).GetComponent<TMP_Text>().text;
        Run("click \"Message Button(Clone)\"", "frames 1");
        return title;
    }

    /// <summary>
    /// Writes a screenshot to Levels/Thumbnails/&lt;level&gt;.png, the same file the editor's
    /// Escape writes, which an upload requires.
    /// </summary>
    void Thumbnail(string level) => ScreenCapture.CaptureScreenshot(Path.Combine(dataPath, "Levels", "Thumbnails", level + ".png"));

    /// <summary>Selects a level and uploads it, where the upload panel opens for it.</summary>
    static void Upload(string level)
    {
        Run($"send Save SelectLevel {System.Array.IndexOf(Get<LevelDataStorer>("Save").files, level)}", "click \"Upload Level\"", "frames 1");
        // A level without an end portal gets a message box instead of the panel, so the confirm
        // click is skipped.
        if (Find("Upload Panel") != null) Run("click Upload", "frames 1");
    }

    [Fact]
    public void AccountRegistersLogsInResumesResetsAndLogsOut()
    {
        OpenMode("Online Levels");
        // An empty name becomes Player1. Right after registering the label holds only the name,
        // while after a login it reads "Logged in as: Player1".
        Register("ann@example.org", "");
        Assert.Equal("Player1", Get<TMP_Text>("Player Name").text);
        Run("click \"Log Out\"", "frames 1");
        Assert.Equal("Logged out", MessageTitle());
        Assert.NotNull(Find("Logged Out Panel"));

        // A wrong password leaves the player logged out.
        Login("ann@example.org", "wrong", true);
        Assert.Null(Find("Logged In Panel"));
        Login("ann@example.org", "secret", true);
        Assert.Equal("Logged in as: Player1", Get<TMP_Text>("Player Name").text);

        // A restart keeps the login only when Remember Me was on.
        Program.Start(dataPath);
        OpenMode("Online Levels");
        Assert.NotNull(Find("Logged In Panel"));
        Run("click \"Log Out\"", "frames 1");
        MessageTitle();
        Login("ann@example.org", "secret", false);
        Assert.NotNull(Find("Logged In Panel"));
        Program.Start(dataPath);
        OpenMode("Online Levels");
        Assert.Null(Find("Logged In Panel"));

        // A reset for an unknown email reports Error, and one for the account's email reports
        // Success. The old password still logs in afterwards.
        Run("click \"Open Password Reset Window\"", "type \"Reset Email\" nobody@example.org", "click \"Send Reset\"");
        Assert.Equal("Error", MessageTitle());
        Run("type \"Reset Email\" ann@example.org", "click \"Send Reset\"");
        Assert.Equal("Success", MessageTitle());
        Login("ann@example.org", "secret", false);
        Assert.Equal("Logged in as: Player1", Get<TMP_Text>("Player Name").text);
    }

    [Fact]
    public void UploadNeedsAnEndPortalAndAThumbnail()
    {
        // finish has an end portal (object 3), open has only a block, and bare has an end portal
        // but no thumbnail, which gives the three outcomes.
        SaveLevelFile("finish", Saved(3, 2, 0));
        SaveLevelFile("open", Saved(0, 0, -2));
        SaveLevelFile("bare", Saved(3, 2, 0));
        OpenMode("Online Levels");
        Register("bo@example.org", "Bo");
        Thumbnail("finish");

        Upload("finish");
        // The reported size is the file length divided by 1024 with integer division, so a file
        // under 1024 bytes shows 0KB. This first upload gets id 1.
        long size = new FileInfo(Path.Combine(dataPath, "Levels", "finish.level")).Length / 1024;
        Assert.Equal($"Successfully uploaded 'finish'\nLevel size: {size}KB.\nLevel ID: 1", Get<TMP_Text>("Success Text").text);
        Run("click \"Close Success\"");
        Assert.Null(Find("Success Panel"));

        Upload("open");
        Assert.Equal("Could not upload level", MessageTitle());
        Assert.Null(Find("Upload Panel"));

        Upload("bare");
        Assert.Equal("An error occurred while trying to upload 'bare'.", Get<TMP_Text>("Error Text").text);
        Run("click \"Close Error\"");
        Assert.Null(Find("Error Panel"));
    }

    /// <summary>
    /// A page has nine entry slots. Inactive slots are skipped, and each active one reads
    /// "&lt;name&gt; by &lt;author&gt;".
    /// </summary>
    static string[] Entries() =>
        Enumerable.Range(0, 9).Select(i => Find("Page(Clone)").transform.GetChild(i).gameObject)
            .Where(e => e.activeSelf).Select(e => e.GetComponent<LevelEntryData>().nameText.text + " by " + e.GetComponent<LevelEntryData>().authorText.text).ToArray();

    [Fact]
    public void SharedLevelsAreListedNineToAPage()
    {
        // Ten levels fill page one with nine entries and leave level10 for page two.
        for (int i = 1; i <= 10; i++) SaveLevelFile("level" + i, Saved(3, 2, 0));
        OpenMode("Online Levels");
        Register("cy@example.org", "Cy");
        for (int i = 1; i <= 10; i++)
        {
            Thumbnail("level" + i);
            Upload("level" + i);
        }
        Program.Start(dataPath);
        OpenMode("Online Levels");
        Login("cy@example.org", "secret", false);

        Run("click \"Shared Levels\"", "frames 2");
        Assert.Equal(Enumerable.Range(1, 9).Select(i => $"level{i} by Cy"), Entries());
        // A set icon sprite shows the uploaded thumbnail was read back as an image. The first page
        // has no left arrow, and the last has no right arrow.
        Assert.NotNull(Find("Entry 1").GetComponent<LevelEntryData>().levelIcon.sprite);
        Assert.NotNull(Find("Right Arrow"));
        Assert.Null(Find("Left Arrow"));

        Run("click \"Right Arrow\"", "frames 1");
        Assert.Equal(new[] { "level10 by Cy" }, Entries());
        Assert.Null(Find("Right Arrow"));

        Run("click \"Left Arrow\"", "frames 1");
        Assert.Equal("level1 by Cy", Entries()[0]);
    }

    [Fact]
    public void SharedLevelIsDownloadedAndPlayedToItsEnd()
    {
        // The course has a floor, object 6 left of the spawn, which kills the player, and an end
        // portal at x = 6.
        SaveLevelFile("course", Saved(0, 2, -2, 10, 1), Saved(6, -2.5f, -1.25f, 0.5f, 0.5f), Saved(3, 6, -1));
        OpenMode("Online Levels");
        Register("di@example.org", "Di");
        Thumbnail("course");
        Upload("course");
        string local = Path.Combine(dataPath, "Levels", "course.level");
        // The local copy is deleted so that only a download can bring it back. Moving the served
        // file away makes the first download fail without writing a local file.
        File.Delete(local);
        Run("click \"Shared Levels\"", "frames 2");
        string served = new System.Uri(Get<LevelEntryData>("Entry 1").fileURL).LocalPath;
        File.Move(served, served + ".away");
        Run("send \"Entry 1\" DownloadLevel", "frames 2");
        Assert.Equal("Level Download Failed", MessageTitle());
        Assert.False(File.Exists(local));
        File.Move(served + ".away", served);
        Run("send \"Entry 1\" DownloadLevel", "frames 2");
        Assert.True(File.Exists(local));
        Assert.Equal("Level Download", MessageTitle());

        Run("send \"Entry 1\" LoadLevel", "frames 2");
        // The loaded level holds its three objects under Online Level, and the player starts at
        // the spawn's x = 0.
        Assert.Equal(3, Find("Online Level").transform.childCount);
        GameObject player = Find("Player(Clone)");
        Assert.Equal(0, player.transform.position.x);
        Run("press Escape", "frames 1");
        Assert.Equal(0, Time.timeScale);
        Run("press Escape", "frames 1");
        Assert.Equal(1, Time.timeScale);

        // Walking left into object 6 destroys the player within 40 frames. A new player appears at
        // the spawn, at most 0.2 below y = 0.
        Run("hold A");
        for (int i = 0; i < 40 && player != null; i++) Frames(1);
        Run("release A", "frames 1");
        Assert.True(player == null);
        player = Find("Player(Clone)");
        Assert.Equal(0, player.transform.position.x);
        Assert.InRange(player.transform.position.y, -0.2f, 0);

        // Falling past the floor's end also kills the player, who reappears within 0.1 of x = 0.
        player.transform.position = new Vector3(20, 0, 0);
        Frames(60);
        Assert.True(player == null);
        Assert.InRange(Find("Player(Clone)").transform.position.x, -0.1f, 0.1f);

        // Walking right reaches the end portal, which shows "You won!", brings back the level list
        // and removes the Game object.
        Run("hold D");
        for (int i = 0; i < 100 && Find("Message Box(Clone)") == null; i++) Frames(1);
        Run("release D");
        Assert.Equal("You won!", MessageTitle());
        Assert.NotNull(Find("Online Level List"));
        Assert.Null(Find("Game"));
    }
}
