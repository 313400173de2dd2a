/*
 * Per-level data: a display name, the player's spawn point, and a player size that defaults to 1
 * by 1.
 */
using UnityEngine;

public class Level : MonoBehaviour
{
    public string levelName;
    public Vector2 playerSpawn;
    public Vector2 playerSize = new Vector2(1, 1);
}
