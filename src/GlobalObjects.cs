using ChromaCore.Player;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Objects registered in Awake by Sounds, OnlineLevelManager and MessageBox, read by the scripts
/// that need them without a scene reference.
/// </summary>
public static class GlobalObjects
{
    public static Sounds soundSystem;
    public static OnlineLevelManager onlineLevelManager;
    public static GameObject msgBoxPrefab;
    public static Button msgButtonPrefab;
}
