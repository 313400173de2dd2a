/*
 * Links this pressure button to the Door object with the same id and hides that door while
 * something touches the button. The collision callbacks set the shared open flag. Update reads
 * that flag every frame to drive the Animator's pressed bool and the door's active state. While no
 * matching door is linked, or the linked door's id no longer matches, Update searches the objects
 * tagged Door instead of applying the flag.
 */
using UnityEngine;

public class ButtonObj : MonoBehaviour
{

    public bool open;
    public int id;
    public GameObject door;

    void Update()
    {
        if (door == null)
        {
            // Every object tagged Door must carry a Door component, because its id is read
            // directly; the first match in the returned order is linked.
            GameObject[] doors = GameObject.FindGameObjectsWithTag("Door");
            for (int i = 0; i < doors.Length; i++)
            {
                if (doors[i].GetComponent<Door>().id == id)
                {
                    door = doors[i];
                    break;
                }
                if (i == doors.Length - 1)
                    if (doors[i].GetComponent<Door>().id != id)
                        door = null;
            }
        }
        else if (door.GetComponent<Door>().id != id)
        {
            GameObject[] doors = GameObject.FindGameObjectsWithTag("Door");
            for (int i = 0; i < doors.Length; i++)
            {
                if (doors[i].GetComponent<Door>().id == id)
                {
                    door = doors[i];
                    Debug.Log("Door found!");
                    break;
                }
                if (i == doors.Length - 1)
                    if (doors[i].GetComponent<Door>().id != id)
                        door = null;
            }
        }
        else
        {
            if (open)
            {
                gameObject.GetComponent<Animator>().SetBool("pressed", true);
                // Hiding the door opens the passage, and the reference is kept so the door can be
                // shown again when open clears.
                door.SetActive(false);
            }
            else
            {
                door.SetActive(true);
                gameObject.GetComponent<Animator>().SetBool("pressed", false);
            }
        }
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        GlobalObjects.soundSystem.PlaySound(4);
        open = true;
    }

    void OnCollisionExit2D(Collision2D other)
    {
        open = false;
    }

    void OnCollisionStay2D(Collision2D other)
    {
        // Setting open on every contact step turns it back on after OnCollisionExit2D clears it
        // while another body is still touching.
        open = true;
    }

}
