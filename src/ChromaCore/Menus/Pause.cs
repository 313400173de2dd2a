using UnityEngine;

namespace ChromaCore.Menus
{
    public class Pause : MonoBehaviour // This Creates vairables to be used in the Pause Menu script
    {
        public GameObject menu, settingsObject;
        public KeyCode[] keys;
        public SceneM sceneM;
        bool bypassPause = false;
        public bool alwaysShowCursor = false;

        // Update is called once per frame // This is a function that from what I have know always updates itself if called. 
        void Update()
        {
            // Once leaving for the menu has started, time is kept running so the scene load is not
            // frozen by a zero timeScale.
            if (bypassPause)
            {
                Time.timeScale = 1;
                return;
            }
            // Paused means the menu object is active; time stops and the cursor is shown.
            if (paused())
            {
                Time.timeScale = 0f;
                Cursor.visible = true;
            }
            else
            {
                Time.timeScale = 1;
                if (Settings.SettingLoader.hideCursor)
                {
                    // With hideCursor on, holding Right Shift or setting alwaysShowCursor shows the
                    // cursor.
                    if (Input.GetKey(KeyCode.RightShift) || alwaysShowCursor) Cursor.visible = true;
                    else Cursor.visible = false;
                }
                else
                {
                    Cursor.visible = true;
                }
            }
            for (int i = 0; i < keys.Length; i++) // this is a for statment which checks every Key code
            { // if the input we set to close the menu is pressed it will deactivate the pause menu
              // This is set up that the player dose not need to chage the key binding
              // if they dont want to. More keybindings can be made
                if (Input.GetKeyDown(keys[i]))
                {
                    // Any key in keys toggles the menu. The change shows up in timeScale on the
                    // next frame.
                    menu.SetActive(!menu.activeInHierarchy);
                }

            }
        }


        // this is another method (function) called paused if the menu Object is active
        // then the function bololian will return as True meaning the game is paused
        public bool paused()

        {
            if (menu.activeInHierarchy) { return true; }
            else
                return false;
        }

        // if we have a menu we need someone to press a button to open it
        public void GoToMenu()
        {
            bypassPause = true;
            sceneM.LoadScene("Menu"); // A this funciton will open a scene called Menu
        }

    }
}
