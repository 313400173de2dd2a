/*
 * Moves the player sideways with the horizontal axis and handles up to two jumps, both skipped
 * while the Pause menu on the object named "Menus" is open, except in the "Online Levels" scene,
 * which has no such check. Jumps reset when a short ray finds groundLayer below or to either side.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ChromaCore.Player
{
    public class Movement : MonoBehaviour
    {
        public float speed;
        public float jumpVelocity;
        public LayerMask groundLayer;
        public Rigidbody2D rb;
        public int jumpCount = 0;
        public bool jumping = false;
        public Sounds sounds;
        public bool TwoPMode;

        private void FixedUpdate()
        {
            if (SceneManager.GetActiveScene().name != "Online Levels")
            {
                if (!GameObject.Find("Menus").GetComponent<Menus.Pause>().paused())
                {
                    // Time.deltaTime inside FixedUpdate returns the fixed timestep, so speed is in
                    // units per second: speed 5 at a 0.02 s step moves 0.1 per step at full axis.
                    float hMove = Input.GetAxis("Horizontal") * speed * Time.deltaTime;
                    this.transform.Translate(hMove, 0, 0);
                }
            } else
            {
                float hMove = Input.GetAxis("Horizontal") * speed * Time.deltaTime;
                this.transform.Translate(hMove, 0, 0);
            }
            // Falling to y -6 or lower respawns through the object named "LootLocker Manager",
            // in "Online Levels" outside the editor.
            if (SceneManager.GetActiveScene().name == "Online Levels" && !EditorMenus.inEditor)
            {
                if(transform.position.y <= -6)
                {
                    GameObject.Find("LootLocker Manager").GetComponent<OnlineLevelPlayer>().RespawnPlayer();
                }
            }
        }
        private void Update()
        {
            if (SceneManager.GetActiveScene().name != "Online Levels")
            {
                if (!GameObject.Find("Menus").GetComponent<Menus.Pause>().paused())
                {
                    // Touching ground or a wall outside the 0.1 s jump window restores both jumps.
                    if ((IsGrounded() || TouchesWall()) && !jumping) jumpCount = 0;
                    // Keyboard presses start Jump even during the 0.1 s window, but Jump ignores
                    // calls while jumping, so they act like the joystick press.
                    if ((Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.W)) || (Input.GetKeyDown(KeyCode.JoystickButton0) && !jumping)) StartCoroutine(Jump());
                }
            } else
            {
                if ((IsGrounded() || TouchesWall()) && !jumping) jumpCount = 0;
                if ((Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.W)) || (Input.GetKeyDown(KeyCode.JoystickButton0) && !jumping)) StartCoroutine(Jump());
            }
        }
        /// <summary>
        /// Example: grounded, the first press sets jumpCount 1, a press in the air sets 2, and a
        /// third is ignored until Update sees ground or a wall with jumping false.
        /// </summary>
        IEnumerator Jump()
        {
            if (jumpCount < 2 && !jumping)
            {
                jumpCount++;
                // Blocks the reset in Update for 0.1 s, while the ground ray can still hit just
                // after take-off and would otherwise zero the count.
                jumping = true;
                sounds.PlaySound(0);
                // AddForce with the default force mode adds to the current velocity, so a jump
                // while falling nets less upward speed than one from rest.
                rb.AddForce(new Vector2(0, jumpVelocity));
                yield return new WaitForSeconds(0.1f);
                jumping = false;
            }
        }

        bool IsGrounded()
        {
            Vector2 position = transform.position;
            Vector2 direction = Vector2.down;
            float distance = 1.0f;

            // The ray starts at the pivot and reaches 1 unit down; only colliders on groundLayer
            // count.
            RaycastHit2D hit = Physics2D.Raycast(position, direction, distance, groundLayer);
            if (hit.collider != null)
            {
                return true;
            }
            else
                return false;
            // This a ground check to see if we are touching anything undeneth

        }

        bool TouchesWall()
        {
            Vector2 position = transform.position;
            float distance = 0.6f;

            // Both sides test groundLayer with a 0.6 reach, so any ground beside the player counts
            // as a wall.
            RaycastHit2D hitLeft = Physics2D.Raycast(position, Vector2.left, distance, groundLayer);
            RaycastHit2D hitRight = Physics2D.Raycast(position, Vector2.right, distance, groundLayer);
            if (hitLeft.collider != null)
            {
                return true;
            }
            else if (hitRight.collider != null) return true;

            else
                return false;
            // This just a random function which might not be very necessary, but it reseauts the jumpcount when hitting the wall to allow for double jump again
        }

    }
}
