/*
 * Loads a downloaded level file into the play scene. The static LoadLevel finds this component on
 * the manager object and clears both the spawned objects and the stored data. It then reads the
 * file through LevelDataBinder and instantiates blockSet prefabs the same way the editor does.
 * playerSpawn is left for OnlineLevelPlayer.StartLevel to read, so a level must be loaded before
 * it is started.
 */
using ChromaCore.Settings;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;

public class OnlineLevelLoader : MonoBehaviour
{
    [Header("Unity Objects")]
    [SerializeField] private GameObject sCanvas;
    [SerializeField] private GameObject gObject;
    [SerializeField] private GameObject levelObj;

    [Header("Prefabs")]
    /// <summary>
    /// A reference to all the prefabs.
    /// </summary>
    public GameObject[] blockSet;
    private SerializableObject[] objects;
    public Vector2 playerSpawn;

    public static void LoadLevel(string path)
    {
        OnlineLevelLoader loader = GameObject.Find("LootLocker Manager").GetComponent<OnlineLevelLoader>();
        // A deep clear also drops the previous level's objects, so a missing file ends in the
        // no-objects branch instead of respawning the old level.
        loader.ClearLevel(true);
        loader.LoadLevelData(path);
        loader.LoadLevelObjects();
    }

    public void LoadLevelData(string path)
    {
        if(File.Exists(path))
        {
            LevelData tLevelData = GetLevelData(path);
            objects = tLevelData != null ? tLevelData.objects : null;
            // A spawn array that is missing or shorter than 2 puts the player at (0, 0).
            if (tLevelData != null && tLevelData.playerSpawn != null && tLevelData.playerSpawn.Length >= 2)
                playerSpawn = new Vector2(tLevelData.playerSpawn[0], tLevelData.playerSpawn[1]);
            else
                playerSpawn = Vector2.zero;
            if (SettingLoader.debugMode)
                Debug.Log("Loaded level data");
        }
    }

    void LoadLevelObjects()
    {
        if (levelObj.transform.childCount > 0)        {
            for(int i = 0; i < levelObj.transform.childCount; i++)            {
                Destroy(levelObj.transform.GetChild(i).gameObject);
            }
        }
        // With no data, the error path clears the level and shows the level list again.
        if(objects == null)        {
            Debug.LogError("There are no objects to spawn.");
            ClearLevel();
            sCanvas.SetActive(true);
        }
        else
        {
            for (int i = 0; i < objects.Length; i++)
            {
                // Skips null entries and ids with no prefab, as the editor loader does.
                if (objects[i] == null || objects[i].objId < 0 || objects[i].objId >= blockSet.Length)
                    continue;
                GameObject tmpObj = Instantiate(blockSet[objects[i].objId]);
                tmpObj.transform.SetParent(levelObj.transform);
                tmpObj.transform.SetPositionAndRotation(new Vector2(objects[i].xPos, objects[i].yPos), objects[i].rotation);
                // Tiled sprites get the stored size divided by the prefab's scale, as in the
                // editor.
                if (blockSet[objects[i].objId].GetComponent<SpriteRenderer>().drawMode == SpriteDrawMode.Tiled)
                {
                    Vector3 dSize = blockSet[objects[i].objId].transform.localScale;
                    Vector2 size = new Vector2(objects[i].xScale / dSize.x, objects[i].yScale / dSize.y);
                    tmpObj.GetComponent<SpriteRenderer>().size = size;
                }
                else
                    tmpObj.transform.localScale = new Vector3(objects[i].xScale, objects[i].yScale, 1);
                CheckForSpecialObjects(tmpObj, objects[i].objId, objects[i].specialId);
                // The canvas swap sits inside the loop, so it happens only once at least one
                // object spawns; an array with no usable entries leaves the list showing.
                sCanvas.SetActive(false);
                gObject.SetActive(true);
            }
        }
    }

    void CheckForSpecialObjects(GameObject obj, int objId, int sId)
    {
        // Ids 5, 4 and 2 are Button, Key and Door, and only these receive sId.
        switch (objId)
        {
            case 5:
                obj.GetComponent<ButtonObj>().id = sId;
                break;
            case 4:
                obj.GetComponent<ChromaCore.Game.Key>().id = sId;
                break;
            case 2:
                obj.GetComponent<Door>().id = sId;
                break;
        }
    }
    public void ClearLevel(bool deepClear = false)
    {
        if (levelObj.transform.childCount > 0)
        {
            for (int i = 0; i < levelObj.transform.childCount; i++)
            {
                Destroy(levelObj.transform.GetChild(i).gameObject);
            }
        }
        if(deepClear)
        {
            objects = null;
            playerSpawn = Vector2.zero;
        }
    }
    #region Backend Methods
    /// <summary>
    /// Callers check first that the file exists. The binder throws on any type outside the level
    /// types, and a root that is not LevelData gives null.
    /// </summary>
    LevelData GetLevelData(string path)
    {
        BinaryFormatter bFormatter = new BinaryFormatter();
        bFormatter.Binder = new LevelDataBinder();
        using FileStream rs = new FileStream(path, FileMode.Open);
        LevelData data = bFormatter.Deserialize(rs) as LevelData;
        return data;
    }
    #endregion

    public void ShowLevelList()
    {
        sCanvas.SetActive(true);
        gObject.SetActive(false);
    }
}
