/*
 * Runs the classic level sequence, with one prefab from levels instantiated at a time. A level is
 * removed by finding its clone through the prefab name plus "(Clone)", the name Instantiate gives
 * it, and loading first moves the object named "Player" to the level's spawn and size.
 * ChangeLevels advances or jumps and updates the name text and Discord status, while RestartLevel
 * rebuilds the level after a death effect.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

namespace ChromaCore.Game
{

    public class LevelManager : MonoBehaviour
    {
        public Level[] levels;
        public Level playground;
        public int currentLevel = 0;
        public SceneM sManager;
        public TMP_Text levelTxt;

        public Level testingLevel;
        /// <summary>
        /// Set by LoadTestingLevel; while true, ChangeLevels goes to the "Menu" scene instead of
        /// loading a level and respawn reloads testingLevel.
        /// </summary>
        public bool testing;

        public ParticleSystem deathParticles;
        public ParticleSystem deathParticles2;

        // Start is called before the first frame update
        void Start()
        {
            ChangeLevels();
            // Runs after ChangeLevels, so on start the text reads "Level 1" rather than the first
            // level's name.
            levelTxt.text = "Level " + currentLevel.ToString();
        }

        /// <summary>
        /// With no id, deletes the level instance numbered currentLevel-1 (or 0), loads
        /// levels[currentLevel] and advances; with an id, loads levels[id]. currentLevel is 1-based
        /// after loading, so level 3 in the array gives currentLevel 4.
        /// </summary>
        public void ChangeLevels(int id=-1)
        {
            if (currentLevel != 0)
            {
                DeleteLevel(currentLevel - 1);
            }
            else { DeleteLevel(0); }
            if (id == -1)
            {
                // Past the last level or in testing mode it loads "Menu" instead and leaves the
                // name text and status as they are.
                if (currentLevel < levels.Length && !testing)
                {
                    LoadLevel(currentLevel);
                    currentLevel++;
                }
                else
                {
                    sManager.LoadScene("Menu");
                    return;
                }
                
                if(currentLevel == levels.Length)
                {
                    levelTxt.text = levels[currentLevel - 1].levelName + " [Last Level]";
                } else
                {
                    levelTxt.text = levels[currentLevel - 1].levelName;
                }
                
            } else if (id <= levels.Length)
            {
                // An id equal to levels.Length goes to the menu; an id above it skips both
                // branches, so the old level is removed, nothing loads and currentLevel stays.
                // Example: with 5 levels, id 2 loads levels[2] and sets currentLevel 3.
                if (id < levels.Length && !testing)
                {
                    LoadLevel(id);
                    currentLevel = id + 1;
                }
                else
                {
                    sManager.LoadScene("Menu");
                    return;
                }

                if (currentLevel == levels.Length)
                {
                    levelTxt.text = levels[currentLevel - 1].levelName + " [Last Level]";
                }
                else
                {
                    levelTxt.text = levels[currentLevel - 1].levelName;
                }
            }
            #region discord 
            // Reports the loaded level's name with a start time of now in milliseconds, so each
            // level change restarts the shown elapsed time.
            Discord.Activity discordActivity = new Discord.Activity()
            {
                State = "Playing classic",

                Details = levels[currentLevel-1].levelName
            };

            discordActivity.Timestamps.Start = System.DateTimeOffset.Now.ToUnixTimeMilliseconds();

            discordActivity.Assets.LargeImage = "icon";
            discordActivity.Assets.LargeText = "Playing ChromaCore";

            discordActivity.Assets.SmallImage = "circle_green";
            discordActivity.Assets.SmallText = "Playing";

            DiscordController.SetStatus(discordActivity);
            #endregion
        }
        public void LoadTestingLevel()
        {
            if(testingLevel != null)
            {
                // Removes the regular level numbered currentLevel, then spawns testingLevel; the
                // test clone itself is removed in respawn by its own name.
                DeleteLevel(currentLevel - 1);
                LoadLevelObject(testingLevel);
                testing = true;
                levelTxt.text = testingLevel.levelName + " [TESTMODE]";
            } else
            {
                print("Test level does not exist");
                testing = false;
            }
        }

        public void RestartLevel()
        {
            StartCoroutine(respawn());
        }

        /// <summary>
        /// Plays the death effect, hides and freezes the player for one second, rebuilds the
        /// current level from its prefab or the test level, shows the respawn particles and after
        /// half a second more gives back control; the fresh instance resets anything changed in the
        /// old one.
        /// </summary>
        IEnumerator respawn()
        {
            if (ChromaCore.Player.Manager.enableParticles)
            {
                deathParticles.transform.position = GameObject.Find("Player").transform.position;
                deathParticles.Play();
            }
            GlobalObjects.soundSystem.PlaySound(3);
            // Shake(0.1, 0.2) jitters the camera by up to 0.1 on each axis for 0.2 seconds.
            GameObject.Find("Player").GetComponent<ChromaCore.Player.Manager>().Shake(0.1f, 0.2f);
            GameObject.Find("Player").GetComponent<SpriteRenderer>().enabled = false;
            GameObject.Find("Player").GetComponent<ChromaCore.Player.Movement>().enabled = false;
            yield return new WaitForSeconds(1f);
            if (!testing)
            {
                DeleteLevel(currentLevel - 1);
                LoadLevel(currentLevel - 1);
                
            }
            else
            {
                Destroy(GameObject.Find(testingLevel.gameObject.name + "(Clone)"));
                LoadTestingLevel();
            }
            yield return new WaitForEndOfFrame();
            if (ChromaCore.Player.Manager.enableParticles)
            {
                // LoadLevel has already moved the player to the spawn, so these particles appear
                // at the spawn point.
                deathParticles2.transform.position = GameObject.Find("Player").transform.position;
                deathParticles2.Play();
            }
            yield return new WaitForSeconds(.5f);
            GameObject.Find("Player").GetComponent<SpriteRenderer>().enabled = true;
            GameObject.Find("Player").GetComponent<ChromaCore.Player.Movement>().enabled = true;
        }

        public GameObject LoadLevel(int level)
        {
            GameObject.Find("Player").transform.position = levels[level].playerSpawn;
            GameObject.Find("Player").transform.localScale = levels[level].playerSize;
            return Instantiate(levels[level].gameObject);
        }
        GameObject LoadLevelObject(Level level)
        {
            GameObject.Find("Player").transform.position = level.playerSpawn;
            GameObject.Find("Player").transform.localScale = level.playerSize;
            return Instantiate(level.gameObject);
        }

        public void DeleteLevel(int level)
        {
            // Destroy is deferred to the end of the frame, so the old instance is still present
            // while the next one is created in the same call.
            Destroy(GameObject.Find(levels[level].gameObject.name + "(Clone)"));
        }
    }
}
