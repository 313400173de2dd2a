/*
 * Hides itself when an object tagged "Player" collides with it, through a 2D collision rather than
 * a trigger.
 */
using UnityEngine;

namespace ChromaCore.Game
{
    public class Collectible : MonoBehaviour
    {
        public enum Type
        {
            coin,
            powerup
        }
        public int id;
        public GameObject door;
        public Type type;

        private void OnCollisionEnter2D(Collision2D other)
        {
            if (other.gameObject.CompareTag("Player"))
            {
                gameObject.SetActive(false);
            }
        }
    }
}
