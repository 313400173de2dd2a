/*
 * While show is on, prints the player's x and y into a text element each frame; otherwise hides
 * the text.
 */
using UnityEngine;
using TMPro;
using ChromaCore.Player;
namespace ChromaCore.Debugger
{
    public class Player : MonoBehaviour
    {
        Vector2 playerPos;
        public TMP_Text text;
        public bool show = false;
        void Update()
        {
            if (show)
            {
                text.gameObject.SetActive(true);
                // Manager.player is assigned in Manager.Start, which must have run first.
                playerPos = Manager.player.transform.position;
                text.text = "Player position:\nx:" + playerPos.x.ToString() + "\ny: " + playerPos.y.ToString();
            }
            else
            {
                text.gameObject.SetActive(false);
            }
        }
    }
}
