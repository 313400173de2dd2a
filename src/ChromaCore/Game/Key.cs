/*
 * Links a key to the door whose Door id matches its own, then on contact with the player hides
 * that door, plays sound 1 from the main camera's Sounds and hides itself. The link is looked up
 * again whenever it is missing or the linked door's id no longer matches.
 */
using UnityEngine;

namespace ChromaCore.Game
{
    public class Key : MonoBehaviour
    {
        public int id;
        public GameObject door;

        void Update()
        {
            if (door == null)
            { 
                // This search repeats every frame while no door matches; if no object is tagged
                // "Door" the loop body never runs.
                GameObject[] doors = GameObject.FindGameObjectsWithTag("Door");
                for (int i = 0; i < doors.Length; i++)
                {
                    if (doors[i].GetComponent<Door>().id == id)
                    {
                        door = doors[i];
                        break;
                    }
                    if (i == doors.Length - 1 && doors[i].GetComponent<Door>().id != id) door = null;
                }
            } else if (door.GetComponent<Door>().id != id)
            {
                // When no door carries the id the link is cleared, but with no tagged doors the
                // loop never runs and the old door stays linked.
                GameObject[] doors = GameObject.FindGameObjectsWithTag("Door");
                for (int i = 0; i < doors.Length; i++)
                {
                    if (doors[i].GetComponent<Door>().id == id)
                    {
                        door = doors[i];
                        break;
                    } 
                    if(i == doors.Length - 1 && doors[i].GetComponent<Door>().id != id) door = null;
                }
            }
        }

        private void OnCollisionEnter2D(Collision2D other)
        {
            if (other.gameObject.CompareTag("Player"))
            {
                if (door != null)
                {
                    door.SetActive(false);
                    Camera.main.GetComponent<ChromaCore.Player.Sounds>().PlaySound(1);
                    gameObject.SetActive(false);
                }
                else
                {
                    print("Door not set!");
                }
            }
        }
    }
}
