/*
 * Manages the level files kept under persistentDataPath/Levels. SearchForLevels fills files with
 * the names of .level files and hands them to the ListController, whose buttons call SelectLevel
 * with an index into files. loadLevel, DeleteLevel and UploadLevel all act on
 * files[selectedLevel]. Loading clears levelObj, reads the file through EditorSaveSystem and
 * instantiates blockSet prefabs by objId. Saving asks the LevelSaver to collect the scene, copies
 * its result into objects and playerSpawn, and writes those fields out.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using ChromaCore.Game;
using ChromaCore.Settings;
using TMPro;
using UnityEngine;
public class LevelDataStorer : MonoBehaviour
{
    /// <summary>
    /// An array of Serializable Objects. These objects are not public directly, only during saving and loading.
    /// </summary>
    public SerializableObject[] objects;
    /// <summary>
    /// Players spawn position. Public but only during setting or getting them.
    /// </summary>
    public float[] playerSpawn;
    /// <summary>
    /// A list of all level file files.
    /// </summary>
    public string[] files;
    public ListController listController;

    public TMP_Text sLevelText;
    public GameObject sCanvas;

    /// <summary>
    /// Reference to LevelSaver.cs
    /// </summary>
    public LevelSaver saver;
    /// <summary>
    /// InputField for entering a Level File Name
    /// </summary>
    public TMP_InputField nameField;

    /// <summary>
    /// A reference to all the prefabs.
    /// </summary>
    public GameObject[] blockSet;
    /// <summary>
    /// The object to hold all the tiles.
    /// </summary>
    public GameObject levelObj;
    /// <summary>
    /// Player Spawn Object
    /// </summary>
    [SerializeField] private GameObject spawnObj;

    /// <summary>
    /// Selected Level File name
    /// </summary>
    public int selectedLevel = 0;

    /// <summary>
    /// Save the level to a file.
    /// </summary>
    /// <param name="path"></param>
    public void Save(string path)
    {
        // SaveData reads objects and playerSpawn from this instance, so they must be filled before
        // the call.
        EditorSaveSystem.SaveData(this, path);
    }

    public void SaveLevel(bool quit = false)
    {
       
            StartCoroutine(SaveTheLevel(quit));
       
    }

    private IEnumerator SaveTheLevel(bool exit)
    {
        if (exit)
        {
            objects = null;
            // StartCoroutine runs prepareSave up to its first yield inside this call, so the
            // saver's arrays are filled before the wait.
            saver.PrepareSave();
            yield return new WaitForEndOfFrame();
            objects = saver.objects;
            playerSpawn = saver.playerSpawn;
            // A level named "Cave" is written to persistentDataPath/Levels/Cave.level, replacing
            // the file it was loaded from.
            Save(Application.persistentDataPath + "/Levels/" + saver.levelName + ".level");
        }
        else
        {
            objects = null;
            saver.PrepareSave();
            yield return new WaitForEndOfFrame();
            objects = saver.objects;
            playerSpawn = saver.playerSpawn;
            Save(Application.persistentDataPath + "/Levels/" + saver.levelName + ".level");
        }
        if (SettingLoader.debugMode)
            Debug.Log("Saved level.\nPath: " + Application.persistentDataPath + "/Levels/" + saver.levelName + ".level");
    }

    IEnumerator CreateNewFile()
    {
        LevelDataStorer tempData = new LevelDataStorer();
        float[] defaultSpawn = new float[2];
        defaultSpawn[0] = 0;
        defaultSpawn[1] = 0;

        tempData.objects = null;
        tempData.playerSpawn = new float[2];
        tempData.playerSpawn = defaultSpawn;
        yield return new WaitUntil(() => tempData.objects == null && tempData.playerSpawn == defaultSpawn);
        // Writes a level with no objects and a spawn at (0, 0) under the name typed in nameField,
        // replacing any file with that name; loading it places only the spawn marker.
        EditorSaveSystem.SaveData(tempData, Application.persistentDataPath + "/Levels/" + nameField.text + ".level");
        // The list is refreshed only once the new file is visible on disk.
        yield return new WaitUntil(() => File.Exists(Application.persistentDataPath + "/Levels/" + nameField.text + ".level"));
        SearchForLevels();
    }

    public void LoadData(string path)
    {
        // If the file is missing, both fields keep their values; after UnloadLevel they are null,
        // and loadLevel then falls back to a spawn at (0, 0).
        if (File.Exists(path))
        {
            LevelData tLevelData = EditorSaveSystem.LoadData(path);
            objects = tLevelData.objects;
            playerSpawn = tLevelData.playerSpawn;
            if (SettingLoader.debugMode)
                Debug.Log("Loaded level data");
        }
    }

    public void SearchForLevels()
    {
        string levelPath = Application.persistentDataPath + "/Levels/";
        if(!Directory.Exists(levelPath))
        {
            Directory.CreateDirectory(levelPath);
        }
        DirectoryInfo dir = new DirectoryInfo(levelPath);
        FileInfo[] info = dir.GetFiles();
        // files is sized for every entry in the folder, and entries that are not .level files stay
        // null until they are removed after the loop. For a.level, notes.txt and b.level the array
        // is ["a", null, "b"] and then ["a", "b"], so list indexes match positions in files.
        files = new string[info.Length];
        for(int i = 0; i < info.Length; i++)
        {
            if(info[i].Extension == ".level")
            {
                // Replace removes every ".level" in the name, not only the extension.
                files[i] = info[i].Name.Replace(".level", "");
                // A file named just ".level" gives an empty name, so it is renamed to
                // Unnamed.level to be listed and loaded.
                if (files[i] == "")
                {
                    info[i].MoveTo(levelPath + "/Unnamed.level");
                    files[i] = info[i].Name.Replace(".level", "");
                }
            }
        }
        // Only level files are listed.
        files = System.Array.FindAll(files, name => name != null);
        listController.LoadItems(files);
    }

    public void LoadLevel()
    {
        StartCoroutine(loadLevel());
    }

    public void UnloadLevel()
    {
        // Destroy takes effect at the end of the frame, so childCount stays fixed during the loop
        // and every child is reached.
        for (int i = 0; i < levelObj.transform.childCount; i++)
        {
            Destroy(levelObj.transform.GetChild(i).gameObject);
        }
        objects = null;
        // Clearing the saver's array as well keeps a save of an empty scene from writing out the
        // unloaded level's objects.
        saver.objects = null;
        playerSpawn = null;
    }
    public void CreateLevel()
    {
        StartCoroutine(CreateNewFile());
    }
    IEnumerator loadLevel()
    {
        //Unload last level
        UnloadLevel();
        // Waits for the deferred destroys so the old tiles are gone before new ones are added.
        yield return new WaitUntil(() => levelObj.transform.childCount == 0);
        //Load new level file
        LoadData(Application.persistentDataPath + "/Levels/" + files[selectedLevel] + ".level");
        //Spawn Player Spawn in

        Transform level = GameObject.FindGameObjectWithTag("LevelObject").transform;
        // A missing or malformed spawn falls back to (0, 0).
        if (playerSpawn == null || playerSpawn.Length != 2)
        {
            playerSpawn = new float[2];
            playerSpawn[1] = 0;
            playerSpawn[0] = 0;
        }

        Vector2 spawn = new Vector2(playerSpawn[0], playerSpawn[1]);
        // The spawn marker goes under the LevelObject-tagged transform, where StartPlaytest looks
        // for it.
        GameObject pSpawnObj = Instantiate(spawnObj, spawn, Quaternion.identity);
        pSpawnObj.transform.SetParent(level);
        yield return new WaitForEndOfFrame();
        if (objects != null)
        {
            //Spawn everything in
            for (int i = 0; i < objects.Length; i++)
            {
                //Spawn in an object based on ID
                if (objects[i] == null || objects[i].objId < 0 || objects[i].objId >= blockSet.Length)
                    continue;
                // Entries that are null, or whose objId has no prefab, were skipped above, because
                // objId is used directly as an index into blockSet.
                GameObject tmpObj = Instantiate(blockSet[objects[i].objId]);
                tmpObj.transform.SetParent(levelObj.transform);
                tmpObj.transform.SetPositionAndRotation(new Vector2(objects[i].xPos, objects[i].yPos), objects[i].rotation);
                // For tiled sprites the size is the stored scale divided by the prefab's scale,
                // which reverses LevelSaver: a stored xScale of 6 with a prefab scale of 2 gives a
                // sprite width of 3, and the object keeps the prefab scale.
                if (blockSet[objects[i].objId].GetComponent<SpriteRenderer>().drawMode == SpriteDrawMode.Tiled)
                {
                    Vector3 dSize = blockSet[objects[i].objId].transform.localScale;
                    Vector2 size = new Vector2(objects[i].xScale / dSize.x, objects[i].yScale / dSize.y);
                    tmpObj.GetComponent<SpriteRenderer>().size = size;
                }
                else
                    tmpObj.transform.localScale = new Vector3(objects[i].xScale, objects[i].yScale, 1);
                // Ids 5, 4 and 2 are the Button, Key and Door codes from LevelSaver, and only
                // these get their saved specialId back.
                switch (objects[i].objId)
                {
                    case 5:
                        tmpObj.GetComponent<ButtonObj>().id = objects[i].specialId;
                        break;
                    case 4:
                        tmpObj.GetComponent<ChromaCore.Game.Key>().id = objects[i].specialId;
                        break;
                    case 2:
                        tmpObj.GetComponent<Door>().id = objects[i].specialId;
                        break;
                }
            }
        }
        // Setting levelName makes the next SaveLevel write back to the same file.
        saver.levelName = files[selectedLevel];
        sCanvas.SetActive(false);
        if (SettingLoader.debugMode)
            Debug.Log("Level loaded.\nPath: " + Application.persistentDataPath + "/Levels/" + files[selectedLevel] + ".level");
    }
    public void SelectLevel(int id)
    {
        selectedLevel = id;
        // id comes from ListController and equals the entry's position in files.
        sLevelText.text = files[selectedLevel];
    }
    public void DeleteLevel()
    {
        string path = Application.persistentDataPath + "/Levels/" + files[selectedLevel] + ".level";
        StartCoroutine(delete(path));
    }
    IEnumerator delete(string path)
    {
        File.Delete(path);
        // The list is rebuilt only after the file is gone from disk.
        yield return new WaitUntil(() => !File.Exists(path));
        SearchForLevels();
    }
    private void OnEnable()
    {
        // Rebuilds the list each time this component is enabled, so files added or removed in the
        // meantime show up.
        SearchForLevels();
    }

    public void UploadLevel()
    {
        if (files == null)
            return;

        OnlineLevelManager levelManager = GlobalObjects.onlineLevelManager;
        levelManager.levelName = files[selectedLevel];
        string path = Application.persistentDataPath + "/Levels/" + levelManager.levelName + ".level";
        // A level can be uploaded only if it contains an End object.
        if (HasEndPortal(path))
        {
            levelManager.OpenUploadLevelUI();
        }
        else
        {                 
            
            new MessageBox("Could not upload level", 
                "This level does not have an 'End Portal' object.", "ok");

        }
    }

    private bool HasEndPortal(string path)
    {       
        LevelData data = EditorSaveSystem.LoadData(path);
        if (data == null || data.objects == null)
            return false;
        SerializableObject[] objects = data.objects;
        for(int i = 0; i < objects.Length; i++)
        {
            // objId 3 is the code LevelSaver gives blocks named "End".
            if (objects[i].objId == 3)
                return true;
        }
        return false;
    }
}
