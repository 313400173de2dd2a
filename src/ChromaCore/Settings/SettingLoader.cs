/*
 * Keeps the game settings in static fields that other classes read, such as Pause reading
 * hideCursor and Sounds reading sfxVolume. On Awake it reads them from PlayerPrefs and applies all
 * of them; SettingManager changes one field at a time and then calls UpdateSetting to apply just
 * that one.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering;
using ChromaCore.Debugger;

namespace ChromaCore.Settings
{
    public class SettingLoader : MonoBehaviour
    {
        //Settings
        public static bool postProcessing = false;
        public static bool vsync = false;
        public static bool windowedMode = false;
        public static bool rgbPlayer = false;
        public static bool debugMode = false;
        public static bool particles = false;
        public static bool hideCursor = false;
        /// <summary>
        /// Holds 0 until LoadPrefs runs in Awake.
        /// </summary>
        public static float sfxVolume = 0;

        [SerializeField]
        Volume postProcessingVolume; //Post proccessing volume to load at settings

        void Awake()
        {
            LoadSettings();
        }
        /// <summary>
        /// Indices follow SettingManager.UpdateValue. Index 6 (cursor) has no case because Pause
        /// reads hideCursor every frame.
        /// </summary>
        public void UpdateSetting(int index)
        {
            switch (index)
            {
                case 0:
                    postProcessingVolume.enabled = postProcessing;
                    break;
                case 1:
                    // ConvertToInt maps true to a vSyncCount of 1, which syncs to every vertical
                    // blank, and false to 0, which turns it off.
                    QualitySettings.vSyncCount = SettingManager.ConvertToInt(vsync);
                    break;
                case 2:
                    // Leaving windowed mode here sets fullscreen at the monitor's current
                    // resolution, while UpdateSettings only sets Screen.fullScreen.
                    if (windowedMode && Screen.fullScreen) Screen.fullScreen = false;
                    else if (!windowedMode && !Screen.fullScreen) Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
                    break;
                case 3:
                    CharCustom.rgb = rgbPlayer;
                    break;
                case 4:
                    Debugger.Menu.enable = debugMode;
                    break;
                case 5:
                    Player.Manager.enableParticles = particles;
                    break;
                case 7:
                    // The test sound plays only in the scene at build index 0, and TestSFX needs
                    // an object named "SettingsScreen" there.
                    if(SceneManager.GetActiveScene().buildIndex == 0)
                    {
                        SettingManager.TestSFX(sfxVolume);
                    }
                    break;
            }
        }
        void UpdateSettings()
        {
            postProcessingVolume.enabled = postProcessing;
            QualitySettings.vSyncCount = SettingManager.ConvertToInt(vsync);

            //Set Displaye mode
            if (windowedMode && Screen.fullScreen) Screen.fullScreen = false;
            else if (!windowedMode && !Screen.fullScreen) Screen.fullScreen = true;

            //Options

            CharCustom.rgb = rgbPlayer;
            Debugger.Menu.enable = debugMode;
            Player.Manager.enableParticles = particles;
        }

        public void LoadSettings()
        {
            LoadPrefs();
            UpdateSettings();
        }
        void LoadPrefs()
        {
            // ConvertToBool treats only 1 as true; missing keys take these defaults, so a first
            // run has post-processing, vsync, particles and the hidden cursor on, and sound at
            // full volume.
            postProcessing = SettingManager.ConvertToBool(PlayerPrefs.GetInt("postProcessing", 1));
            vsync = SettingManager.ConvertToBool(PlayerPrefs.GetInt("vsync", 1));
            windowedMode = SettingManager.ConvertToBool(PlayerPrefs.GetInt("windowed", 0));
            rgbPlayer = SettingManager.ConvertToBool(PlayerPrefs.GetInt("rgbPlayer", 0));
            particles = SettingManager.ConvertToBool(PlayerPrefs.GetInt("particles", 1));
            debugMode = SettingManager.ConvertToBool(PlayerPrefs.GetInt("debugMode", 0));
            hideCursor = SettingManager.ConvertToBool(PlayerPrefs.GetInt("hideCursor", 1));
            sfxVolume = PlayerPrefs.GetFloat("sfxVolume", 1);
        }
    }
}
