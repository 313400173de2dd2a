// The "Online Levels" scene: the level editor and the shared levels.
using UnityEngine;

public static partial class Scenes
{
    static void OnlineLevels()
    {
        CameraWithSounds();
        SystemCanvas();
    }
}
