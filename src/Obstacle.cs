/*
 * Sends the player back when it touches this object. In the Online Levels scene, an editor
 * playtest ends, or else the player respawns; in any other scene, the level restarts.
 */
using ChromaCore;
using ChromaCore.Game;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Obstacle : MonoBehaviour
{
    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            if (SceneManager.GetActiveScene().name == "Online Levels")
            {
                if (EditorMenus.inEditor)
                {
                    EditorTester.EndPlaytest();
                }
                else
                {
                    // Needs an object named LootLocker Manager carrying OnlineLevelPlayer in this
                    // scene.
                    GameObject.Find("LootLocker Manager").GetComponent<OnlineLevelPlayer>().RespawnPlayer();
                }
            }
            else
            {
                // Needs an object named Game Manager carrying LevelManager.
                GameObject.Find("Game Manager").GetComponent<LevelManager>().RestartLevel();
            }
        }
    }
}
