using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelSaver : MonoBehaviour
{
    /// <summary>
    /// Name of the level.
    /// </summary>
    public string levelName;
    /// <summary>
    /// Reference to the level storage script.
    /// </summary>
    public LevelDataStorer storage;
    /// <summary>
    /// An array of all the objects that can be saved.
    /// </summary>
    public SerializableObject[] objects;
    /// <summary>
    /// The spawn position of the player in the loaded level.
    /// </summary>
    public float[] playerSpawn;

    /// <summary>
    /// Prepares the level to be saved. Saves the already loaded objects to the save structure.
    /// </summary>
    public void PrepareSave()
    {
        StartCoroutine(prepareSave());
    }
    public IEnumerator prepareSave()
    {
        GameObject levelObject = GameObject.Find("Level");
        if (levelObject.transform.childCount > 0)
        {
            objects = new SerializableObject[levelObject.transform.childCount - 1];
            playerSpawn = new float[2];
            for (int i = 0; i < levelObject.transform.childCount; i++)
            {
                GameObject child = levelObject.transform.GetChild(i).gameObject;
                if (child.GetComponent<Block>().blockName == "Player Spawn")
                {
                    playerSpawn[0] = child.transform.position.x;
                    playerSpawn[1] = child.transform.position.y;
                }
                else
                {
                    if (child.GetComponent<Block>().blockName == "Button" || child.GetComponent<Block>().blockName == "Door" || child.GetComponent<Block>().blockName == "Key")
                    {   //Does object have special ID (Button, Key, Door)
                        string blockname = child.GetComponent<Block>().blockName;
                        switch (blockname)
                        {
                            case "Button":
                                int buttonid = child.GetComponent<ButtonObj>().id;
                                objects[i - 1] = new SerializableObject(child.transform.position, child.transform.localScale, child.transform.rotation, 5, buttonid);
                                break;
                            case "Key":
                                int keyid = child.GetComponent<ChromaCore.Game.Key>().id;
                                objects[i - 1] = new SerializableObject(child.transform.position, child.transform.localScale, child.transform.rotation, 4, keyid);
                                break;
                            case "Door":
                                int doorid = child.GetComponent<Door>().id;
                                objects[i - 1] = new SerializableObject(child.transform.position, child.transform.localScale, child.transform.rotation, 2, doorid);
                                break;
                        }
                    }
                    else
                    {
                        //Based on what object, set Object ID
                        if (child.GetComponent<SpriteRenderer>().drawMode == SpriteDrawMode.Tiled)
                        {
                            Vector2 size = new Vector2(child.GetComponent<SpriteRenderer>().size.x * child.transform.localScale.x, child.GetComponent<SpriteRenderer>().size.y * child.transform.localScale.y);
                            objects[i - 1] = new SerializableObject(child.transform.position, size, child.transform.rotation);
                        }
                        else
                        {
                            objects[i - 1] = new SerializableObject(child.transform.position, child.transform.localScale, child.transform.rotation);
                        }
                        string blockname = child.GetComponent<Block>().blockName;
                        switch (blockname)
                        {
                            case "Block":
                                objects[i - 1].objId = 0; break;
                            case "Ice":
                                objects[i - 1].objId = 1; break;
                            case "Door":
                                objects[i - 1].objId = 2; break;
                            case "End":
                                objects[i - 1].objId = 3; break;
                            case "Key":
                                objects[i - 1].objId = 4; break;
                            case "Button":
                                objects[i - 1].objId = 5; break;
                            case "Spike":
                                objects[i - 1].objId = 6; break;
                            case "Lava":
                                objects[i - 1].objId = 7; break;
                            case "Box":
                                objects[i - 1].objId = 8; break;
                        }
                    }
                }
            }
        }
        else
        {
            Debug.LogError("No objects to save!");
        }
        yield return new WaitForEndOfFrame();
    }
}
