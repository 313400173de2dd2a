/*
 * Marks a placeable block with its name and editor placement flags.
 */
using UnityEngine;

public class Block : MonoBehaviour
{
    public string blockName;
    public bool resisable = false;
    public bool limit = false;
    public bool isActivator = false;
}
