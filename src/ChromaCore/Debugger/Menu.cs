/*
 * Shows a debug menu panel while debugging is enabled and a key is held, and routes its buttons to
 * toggle debug displays and to jump between levels through a LevelManager. The static enable flag
 * is set from the debug-mode setting by SettingLoader.
 */
using UnityEngine;
using TMPro;
using ChromaCore.Game;

namespace ChromaCore.Debugger
{
    public class Menu : MonoBehaviour
    {
        public GameObject menu; //Debug Menu
        public static bool enable = false; //Enable indibdual debug objects
        public ChromaCore.Debugger.Player playerDebug; 
        public GameObject graphics;
        public LevelManager levelManager;

        private void Update()
        {
            if (enable)
            {
                // The panel shows only while Right Shift or joystick button 6 is held, so
                // releasing the key hides it on the next frame.
                if (Input.GetKey(KeyCode.RightShift) || Input.GetKey(KeyCode.JoystickButton6))
                {
                    menu.SetActive(true);
                }
                else
                {
                    menu.SetActive(false);
                }
            } else { menu.SetActive(false); }
        }
        /// <summary>
        /// Used by buttons and on load to enable or disable component visibility
        /// </summary>
        /// <param name="component">1=player,2=gizmos,3=console</param>
        public void ChangeVisibility(int component)
        {
            if(component == 1)
            {
                // Reads the debug Player component on this same GameObject, so that component must
                // sit beside the menu; numbers other than 1 to 3 do nothing.
                GetComponent<ChromaCore.Debugger.Player>().show = !GetComponent<ChromaCore.Debugger.Player>().show;
            }
            else if(component == 2)
            {
                graphics.SetActive(!graphics.activeInHierarchy);
            }else if(component == 3)
            {
                GetComponent<Console>().show = !GetComponent<Console>().show;
            }
        }
        public void NextLevel()
        {
            levelManager.ChangeLevels();
        }

        public void LoadLevel(TMP_InputField inputField)
        {
            // int.Parse throws a FormatException on text that is not a whole number; LoadLevel
            // then places the player and spawns that level without removing the current one or
            // changing currentLevel.
            int lvl = int.Parse(inputField.text);
            levelManager.LoadLevel(lvl);
        }
    }
}
