/*
 * Turns the children of the scene object named "Level" into the SerializableObject array and spawn
 * coordinates that LevelDataStorer copies after calling PrepareSave. Each child needs a Block
 * component, whose blockName picks the numeric objId that loading later uses as an index into
 * blockSet. The child named "Player Spawn" is stored only as playerSpawn. Because PrepareSave
 * starts prepareSave as a coroutine, the whole loop runs before PrepareSave returns, and only the
 * final frame-end wait is deferred.
 */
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
            // The spawn may stand anywhere among the children, or be missing: objects are counted
            // as they are saved and the array is cut to that count.
            objects = new SerializableObject[levelObject.transform.childCount];
            // With no spawn child the coordinates stay (0, 0), and with several the last one found
            // wins.
            playerSpawn = new float[2];
            // saved counts the entries written so far and is the next free index in objects.
            int saved = 0;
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
                    // Button, Key and Door carry a specialId read from their own component, and
                    // they get ids 5, 4 and 2, the same codes as the name switch below.
                    if (child.GetComponent<Block>().blockName == "Button" || child.GetComponent<Block>().blockName == "Door" || child.GetComponent<Block>().blockName == "Key")
                    {   //Does object have special ID (Button, Key, Door)
                        string blockname = child.GetComponent<Block>().blockName;
                        switch (blockname)
                        {
                            case "Button":
                                int buttonid = child.GetComponent<ButtonObj>().id;
                                objects[saved] = new SerializableObject(child.transform.position, child.transform.localScale, child.transform.rotation, 5, buttonid);
                                break;
                            case "Key":
                                int keyid = child.GetComponent<ChromaCore.Game.Key>().id;
                                objects[saved] = new SerializableObject(child.transform.position, child.transform.localScale, child.transform.rotation, 4, keyid);
                                break;
                            case "Door":
                                int doorid = child.GetComponent<Door>().id;
                                objects[saved] = new SerializableObject(child.transform.position, child.transform.localScale, child.transform.rotation, 2, doorid);
                                break;
                        }
                    }
                    else
                    {
                        //Based on what object, set Object ID
                        if (child.GetComponent<SpriteRenderer>().drawMode == SpriteDrawMode.Tiled)
                        {
                            // Tiled sprites store their drawn size, sprite size times local scale:
                            // a sprite width of 3 with scale 2 is saved as 6, and loading divides
                            // it back by the prefab scale.
                            Vector2 size = new Vector2(child.GetComponent<SpriteRenderer>().size.x * child.transform.localScale.x, child.GetComponent<SpriteRenderer>().size.y * child.transform.localScale.y);
                            objects[saved] = new SerializableObject(child.transform.position, size, child.transform.rotation);
                        }
                        else
                        {
                            // Position is passed as a Vector2, so z is not stored, and the
                            // rotation converts to SerializableQuaternion.
                            objects[saved] = new SerializableObject(child.transform.position, child.transform.localScale, child.transform.rotation);
                        }
                        string blockname = child.GetComponent<Block>().blockName;
                        // A blockName missing from this switch keeps objId 0 from the constructor
                        // and loads back as the prefab at blockSet index 0.
                        switch (blockname)
                        {
                            case "Block":
                                objects[saved].objId = 0; break;
                            case "Ice":
                                objects[saved].objId = 1; break;
                            case "Door":
                                objects[saved].objId = 2; break;
                            case "End":
                                objects[saved].objId = 3; break;
                            case "Key":
                                objects[saved].objId = 4; break;
                            case "Button":
                                objects[saved].objId = 5; break;
                            case "Spike":
                                objects[saved].objId = 6; break;
                            case "Lava":
                                objects[saved].objId = 7; break;
                            case "Box":
                                objects[saved].objId = 8; break;
                        }
                    }
                    saved++;
                }
            }
            // Trims the unused tail: 5 children with one spawn fill 4 entries, so the array
            // shrinks from 5 to 4.
            System.Array.Resize(ref objects, saved);
        }
        else
        {
            // If the Level object is empty, objects and playerSpawn keep whatever they held
            // before.
            Debug.LogError("No objects to save!");
        }
        yield return new WaitForEndOfFrame();
    }
}
