/*
 * Runs playtests inside the level editor, through the EditorTester on the object named "Editor".
 * StartPlaytest records the transforms of objects tagged PlaytestReposition, gathers
 * PlaytestReenable and Door objects, spawns the player at the level's spawn marker and unfreezes
 * time. endPlaytest destroys the player, reactivates the gathered objects, restores the recorded
 * transforms and freezes time again after the frame ends. The fields reposition, startPositions,
 * startRotations and reEnable carry this state from start to end.
 */
using System.Collections.Generic;
using UnityEngine;

public class EditorTester : MonoBehaviour
{
    public GameObject player;
    /// <summary>
    /// Saved UnityEngine.Vector2 to reset object to when the playtest is done.
    /// </summary>
    public Vector2[] startPositions;
    /// <summary>
    /// Saved UnityEngine.Quaternion to reset object to when playtest is done.
    /// </summary>
    public Quaternion[] startRotations;
    /// <summary>
    /// When true, Time.timeScale is kept at 1 instead of being stopped outside of playtests.
    /// </summary>
    public static bool bypassTime;
    GameObject[] reposition;
    public GameObject[] reEnable = null;
    List<GameObject> buttons;
    public GameObject levelObj;

    // Update is called once per frame
    void Update()
    {
        if (bypassTime)
            Time.timeScale = 1;
        // Falling to y -6 or below counts as leaving the level and ends the playtest.
        if (GameObject.Find("Player(Clone)") && GameObject.Find("Player(Clone)").transform.position.y <= -6f)
        {
            EndPlaytest();
        }
        // P toggles: if a player clone exists it ends the playtest, otherwise it starts one.
        if (Input.GetKeyDown(KeyCode.P))
        {
            if (GameObject.Find("Player(Clone)"))
                EndPlaytest();
            else
                StartPlaytest();
        }
    }
    public static void EndPlaytest()
    {
        // The coroutine runs on the scene's EditorTester instance because a static method has no
        // MonoBehaviour to start it on.
        GameObject.Find("Editor").GetComponent<EditorTester>().StartCoroutine(GameObject.Find("Editor").GetComponent<EditorTester>().endPlaytest());
    }

    public static void StartPlaytest()
    {
        //Saving values
        EditorTester tester = GameObject.Find("Editor").GetComponent<EditorTester>();
        tester.reposition = GameObject.FindGameObjectsWithTag("PlaytestReposition");
        tester.startPositions = new Vector2[tester.reposition.Length];
        tester.startRotations = new Quaternion[tester.reposition.Length];
        for(int i = 0; i < tester.reposition.Length; i++ )
        {
            tester.startPositions[i] = tester.reposition[i].transform.position;
            tester.startRotations[i] = tester.reposition[i].transform.rotation;

        }
        var reEnable = GameObject.FindGameObjectsWithTag("PlaytestReenable");
        var doors = GameObject.FindGameObjectsWithTag("Door");
        // Doors are appended after the PlaytestReenable objects: with 3 tagged objects and 2 doors
        // the array has 5 entries, and the doors sit at indexes 3 and 4.
        tester.reEnable = new GameObject[reEnable.Length + doors.Length];
        for (int i = 0; i < reEnable.Length; i++)
        {
            tester.reEnable[i] = reEnable[i];
        }
        for (int i = reEnable.Length; i < tester.reEnable.Length; i++)
        {
            tester.reEnable[i] = doors[i - reEnable.Length];
        }
        // The spawn marker must exist as "Player Spawn(Clone)" under the LevelObject-tagged
        // transform, which is where loadLevel places it.
        Vector2 spawnPos = GameObject.FindGameObjectWithTag("LevelObject").transform.Find("Player Spawn(Clone)").transform.position;
        GameObject pObj = Instantiate(tester.player);
        pObj.GetComponent<ChromaCore.Player.Movement>().sounds = Camera.main.GetComponent<ChromaCore.Player.Sounds>();
        pObj.transform.position = spawnPos;
        if(!bypassTime)
            Time.timeScale = 1;
    }

    public System.Collections.IEnumerator endPlaytest()
    {
        Destroy(GameObject.Find("Player(Clone)"));
        if (reEnable != null && reEnable.Length > 0)
        {
            for(int i = 0; i < reEnable.Length; i++)
            {
                if (reEnable[i] != null)
                    reEnable[i].SetActive(true);
            }
        }
        if(reposition != null && reposition.Length > 0)
        {
            for(int i = 0; i < reposition.Length; i++)
            {
                if (reposition[i] != null)
                {
                    // Stored positions are Vector2, so z is restored as 0.
                    reposition[i].transform.position = startPositions[i];
                    reposition[i].transform.rotation = startRotations[i];
                    if (reposition[i].GetComponent<Rigidbody2D>())
                    {
                        // Zeroing both velocities stops motion left over from the playtest once
                        // the object is moved back.
                        reposition[i].GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                        reposition[i].GetComponent<Rigidbody2D>().angularVelocity = 0;
                    }
                }
            }
        }
        yield return new WaitForEndOfFrame();
        if (!bypassTime)
            Time.timeScale = 0;
    }
}
