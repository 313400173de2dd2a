/*
 * On contact with the player, ends the level: in the "Online Levels" scene it ends an editor
 * playtest or leaves the level and shows a win box; elsewhere it removes itself and advances the
 * LevelManager on the object named "Game Manager".
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ChromaCore.Game
{
    public class LevelEnd : MonoBehaviour
    {
        private void OnCollisionEnter2D(Collision2D collision)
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
                        OnlineLevelPlayer.ExitLevel();
                        new MessageBox("You won!", "You won lol");
                    }
                }
                else
                {
                    Destroy(gameObject);
                    GameObject.Find("Game Manager").GetComponent<LevelManager>().ChangeLevels();
                }
            }
        }
    }
}
