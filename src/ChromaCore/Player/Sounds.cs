/*
 * Holds the sound effects, registers itself in GlobalObjects.soundSystem on Awake and plays a clip
 * by index at the current SFX volume.
 */
using UnityEngine;

namespace ChromaCore.Player
{
    public class Sounds : MonoBehaviour
    {
        public AudioSource[] sounds;

        private void Awake()
        {
            GlobalObjects.soundSystem = this;
            for (int i = 0; i < sounds.Length; i++)
            {
                sounds[i].volume = ChromaCore.Settings.SettingLoader.sfxVolume;
            }
        }
        public void PlaySound(int id)
        {
            sounds[id].volume = ChromaCore.Settings.SettingLoader.sfxVolume;
            sounds[id].Play();
        }
    }
}
