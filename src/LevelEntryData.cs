/*
 * Drives one entry in the online level list: it shows the level's name and author and downloads
 * its file from fileURL, either to play it at once or to keep it. Both public download methods
 * start the same coroutine. That coroutine writes the bytes at most once per path, then either
 * shows a completion message or hands the file to OnlineLevelLoader and starts OnlineLevelPlayer.
 * The context menu toggles, and delete passes levelId to OnlineLevelManager.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LevelEntryData : MonoBehaviour
{
    public string levelName, author;
    public TMP_Text nameText, authorText;
    public Image levelIcon;
    public string fileURL;
    public int levelId, playerId;
    [SerializeField] GameObject contextMenu;

    public void LoadLevel()
    {
        StartCoroutine(DownloadLevel(fileURL, true));
    }
    public void UpdateItem()
    {
        nameText.text = levelName;
        levelIcon.sprite = levelIcon.sprite;
        authorText.text = author;
    }
    public void DownloadLevel()
    {
        StartCoroutine(DownloadLevel(fileURL, false));
    }

    IEnumerator DownloadLevel(string fileURL, bool play = true)
    {
        using var www = UnityEngine.Networking.UnityWebRequest.Get(fileURL);
        yield return www.SendWebRequest();
        // A failed download writes no file, so a later try downloads again.
        if (www.error != null)
        {
            new MessageBox("Level Download Failed", www.error, "ok");
            yield break;
        }
        string filePath;
        if (play)
        {
            // Files downloaded for play go to the temporary cache under the id, e.g. levelId 42
            // gives 42.level, so playing again reuses that file.
            filePath = Application.temporaryCachePath + "/" + levelId + ".level";
        }
        else
        {
            // Kept files take levelName when that path stays directly inside Levels and is free.
            // Otherwise they use the id, e.g. a name containing ../ or an existing name falls back
            // to 42.level.
            string levelsFolder = Application.persistentDataPath + "/Levels/";
            string namedPath = levelsFolder + levelName + ".level";
            if (IsDirectlyInFolder(namedPath, levelsFolder) && !System.IO.File.Exists(namedPath))
                filePath = namedPath;
            else
                filePath = levelsFolder + levelId + ".level";
        }

        // A file already at the path is left as is and used in place of the new bytes.
        if (!System.IO.File.Exists(filePath))
            System.IO.File.WriteAllBytes(filePath, www.downloadHandler.data);
        else
            Debug.Log("Level was already downloaded.");

        //Wait till file write is done to play
        yield return new WaitForEndOfFrame();
        if (!play)
        {
            new MessageBox("Level Download", "Level Download Complete!", "ok");
            yield break;
        }
        OnlineLevelLoader.LoadLevel(filePath);
        OnlineLevelPlayer.StartLevel();
    }
    /// <summary>
    /// True only when the resolved path's parent directory equals the folder with trailing
    /// separators trimmed, compared case-sensitively; any path error gives false.
    /// </summary>
    static bool IsDirectlyInFolder(string path, string folder)
    {
        try
        {
            string dir = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(path));
            string baseDir = System.IO.Path.GetFullPath(folder).TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar);
            return string.Equals(dir, baseDir, System.StringComparison.Ordinal);
        }
        catch (System.Exception)
        {
            return false;
        }
    }
    public void ToggleContextMenu()
    {
        contextMenu.SetActive(!contextMenu.activeInHierarchy);
    }
    public void DeleteLevel()
    {
        Debug.LogWarning("This option is not available yet");

        OnlineLevelManager.DeleteLevel(levelId);
    }
}
