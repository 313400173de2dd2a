/*
 * Marks a door with the id that a ButtonObj matches to find and hide it.
 */
using UnityEngine;

public class Door : MonoBehaviour
{
    public int id;

}
