/*
 * Runs play of a loaded online level. StartLevel reads the spawn stored by OnlineLevelLoader,
 * spawns the player there and sets isPlaying, which lets Escape toggle the pause menu. ExitLevel
 * undoes each of these steps and returns to the level list.
 */
using ChromaCore.Player;
using UnityEngine;

public class OnlineLevelPlayer : MonoBehaviour
{
    [Header("Prefabs")]
    [SerializeField] private GameObject player;

    [Header("Values")]
    public Vector2 spawnPosition;
    public bool isPlaying;

    [Header("Unity Objects")]
    [SerializeField] private Transform gameTransform;
    [SerializeField] private Animator pauseAnimator;

    private void Update()
    {
        if(isPlaying)
        {
            if(Input.GetKeyDown(KeyCode.Escape))
            {
                ChangePauseState();
            }
        }
    }

    public static void StartLevel()
    {
        OnlineLevelPlayer player = GameObject.Find("LootLocker Manager").GetComponent<OnlineLevelPlayer>();
        OnlineLevelLoader loader = GameObject.Find("LootLocker Manager").GetComponent<OnlineLevelLoader>();
        // The spawn is kept so RespawnPlayer can put the player back at the same spot.
        player.spawnPosition = loader.playerSpawn;
        player.SpawnPlayer(loader.playerSpawn);
        player.isPlaying = true;
    }

    public void SpawnPlayer(Vector2 position)
    {
        GameObject pObj = Instantiate(player);
        pObj.transform.position = position;
        pObj.transform.SetParent(gameTransform);
        pObj.GetComponent<Movement>().sounds = GlobalObjects.soundSystem;
    }
    void DespawnPlayer()
    {
        // Removes a single object tagged Player, the one the tag search returns.
        Destroy(GameObject.FindGameObjectWithTag("Player"));
    }
    public void RespawnPlayer()
    {
        DespawnPlayer();
        SpawnPlayer(spawnPosition);
    }
    public static void ExitLevel()
    {
        OnlineLevelPlayer player = GameObject.Find("LootLocker Manager").GetComponent<OnlineLevelPlayer>();
        OnlineLevelLoader loader = GameObject.Find("LootLocker Manager").GetComponent<OnlineLevelLoader>();
        player.DespawnPlayer();
        loader.ClearLevel(true);
        loader.ShowLevelList();
        player.isPlaying = false;
    }

    private void ChangePauseState()
    {
        bool open = pauseAnimator.GetBool("Open");
        pauseAnimator.SetBool("Open", !open);
        // Opening the menu freezes time and closing it restores normal speed; the Animator's
        // "Open" flag is the only pause state kept.
        if (!open) Time.timeScale = 0;
        else Time.timeScale = 1;
    }
    public void Unpause()
    {
        // Closes the menu and resumes time whatever the current state.
        pauseAnimator.SetBool("Open", false);
        Time.timeScale = 1;
    }
}
