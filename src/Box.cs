using UnityEngine;
using ChromaCore.Player;

public class Box : MonoBehaviour
{
    Sounds sounds;
    void Awake()
    {
        sounds = GlobalObjects.soundSystem;
    }

    /// <summary>
    /// Plays the hit sound only for vertical impacts of at least 4 units per second, so resting or
    /// sliding contact stays quiet.
    /// </summary>
    void OnCollisionEnter2D(Collision2D collision)
    {
        //Play hit sound if higher speed ocurred when colliding.
        if (collision.relativeVelocity.y >= 4f)
        {
            sounds.PlaySound(5);
        }
    }
}
