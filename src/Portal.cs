/*
 * Teleports any colliding object to the linked portal's position plus that portal's offset. It
 * then disables the linked portal for 0.1 s, so the arrival does not send the object straight
 * back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Portal : MonoBehaviour
{
    public GameObject other;
    public Vector2 offset;

    public bool canTeleport = true;

    void OnCollisionEnter2D(Collision2D collision)
    {
        if(canTeleport)
            StartCoroutine(Teleport(collision));
    }

    IEnumerator Teleport(Collision2D collision){
        // Example: other at (5,2) with offset (1,0) puts the object at (6,2); other must carry a
        // Portal.
        collision.gameObject.transform.position = new Vector2(other.transform.position.x + other.GetComponent<Portal>().offset.x, other.transform.position.y + other.GetComponent<Portal>().offset.y);
        other.GetComponent<Portal>().canTeleport = false;
        yield return new WaitForSeconds(0.1f);
        other.GetComponent<Portal>().canTeleport = true;

        yield break;
    }
}
