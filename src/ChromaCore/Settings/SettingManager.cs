/*
 * Connects the settings screen to SettingLoader: on enable it copies the static settings into the
 * toggles and slider, and SetSetting copies one control back by index, applies it through the
 * loader and saves every setting to PlayerPrefs. Indices are 0 post-processing, 1 vsync, 2
 * windowed, 3 RGB player, 4 debug, 5 particles, 6 cursor and 7 sound volume.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering;

namespace ChromaCore.Settings
{
    public class SettingManager : MonoBehaviour
    {
        //Toggles in settings menu
        public Toggle postProcessingToggle;
        public Toggle vsyncToggle;
        public Toggle windowedToggle;
        public Toggle rgbToggle;
        public Toggle debugToggle;
        public Toggle particleToggle;
        public Toggle cursorToggle;
        public Slider sfxSlider;
      
        public Volume postProcessingVolume;
        /// <summary>
        /// SetSetting calls UpdateSetting on this reference, so it must be set before any control
        /// changes.
        /// </summary>
        public SettingLoader loader;
        public AudioSource sfxTester;

        void UpdateValue(int index)
        {
            switch (index)
            {
                case 0:
                    SettingLoader.postProcessing = postProcessingToggle.isOn;
                    break;
                case 1:
                    SettingLoader.vsync = vsyncToggle.isOn;
                    break;
                case 2:
                    SettingLoader.windowedMode = windowedToggle.isOn;
                    break;
                case 3:
                    SettingLoader.rgbPlayer = rgbToggle.isOn;
                    break;
                case 4:
                    SettingLoader.debugMode = debugToggle.isOn;
                    break;
                case 5:
                    SettingLoader.particles = particleToggle.isOn;
                    break;
                case 6:
                    SettingLoader.hideCursor = cursorToggle.isOn;
                    break;
                case 7:
                    // normalizedValue maps the slider's range onto 0 to 1: with a range of 0 to
                    // 10, a value of 5 stores 0.5 as the volume.
                    SettingLoader.sfxVolume = sfxSlider.normalizedValue;
                    break;
            }
        }
        /// <summary>
        /// The static field must change before UpdateSetting reads it, and saving last writes the
        /// new value; an index outside 0 to 7 changes nothing but still saves.
        /// </summary>
        public void SetSetting(int index)
        {
            //Get value
            UpdateValue(index);
            //Set in game setting
            loader.UpdateSetting(index); //Update
            SaveSettings(); //Save modifications to storage
        }
        private void OnEnable() //When gameobject is activated
        {
            UpdateToggles(); //Update all ui toggles and slider to loaded settings
        }
        /// <summary>
        /// Assigning isOn or normalizedValue here can fire those controls' change events.
        /// </summary>
        void UpdateToggles()
        {
            //Set all UI Toggles to reflect settings
            postProcessingToggle.isOn = SettingLoader.postProcessing;
            vsyncToggle.isOn = SettingLoader.vsync;
            windowedToggle.isOn = SettingLoader.windowedMode;
            rgbToggle.isOn = SettingLoader.rgbPlayer;
            particleToggle.isOn = SettingLoader.particles;
            debugToggle.isOn = SettingLoader.debugMode;
            cursorToggle.isOn = SettingLoader.hideCursor;
            sfxSlider.normalizedValue = SettingLoader.sfxVolume;
        }

        void SaveSettings()
        {
            //Store current settings in playerprefs
            PlayerPrefs.SetInt("postProcessing", ConvertToInt(SettingLoader.postProcessing));
            PlayerPrefs.SetInt("vsync", ConvertToInt(SettingLoader.vsync));
            PlayerPrefs.SetInt("windowed", ConvertToInt(SettingLoader.windowedMode));
            PlayerPrefs.SetInt("rgbPlayer", ConvertToInt(SettingLoader.rgbPlayer));
            PlayerPrefs.SetInt("particles", ConvertToInt(SettingLoader.particles));
            PlayerPrefs.SetInt("debugMode", ConvertToInt(SettingLoader.debugMode));
            PlayerPrefs.SetInt("hideCursor", ConvertToInt(SettingLoader.hideCursor));
            // Reads the slider rather than SettingLoader.sfxVolume; after UpdateToggles or
            // UpdateValue(7) the two hold the same value.
            PlayerPrefs.SetFloat("sfxVolume", sfxSlider.normalizedValue);
            PlayerPrefs.Save();
        }

        //Type conversion
        public static int ConvertToInt(bool input)
        {
            return input ? 1 : 0;
        }
        /// <summary>
        /// Only 1 maps to true; 0 or any other stored number reads as false.
        /// </summary>
        public static bool ConvertToBool (int input)
        {
            return input == 1;
        }

        /// <summary>
        /// Static so SettingLoader can call it without a reference; it finds the object named
        /// "SettingsScreen", which must carry a SettingManager, and plays its tester clip at the
        /// given volume.
        /// </summary>
        public static void TestSFX(float volume)
        {
            AudioSource sfxTester = GameObject.Find("SettingsScreen").GetComponent<SettingManager>().sfxTester;
            sfxTester.volume = volume;
            sfxTester.Play();
        }
    }

}
