/*
 * Opens and closes the main menu's settings, info and mode-select screens from UI button events.
 * ButtonEvent maps an event id to one of three coroutines that share one pattern. Opening
 * activates the screen and sets its Animator's Open bool. Closing clears the bool, waits 0.2 s,
 * then deactivates the screen. Ids outside 2 to 8 do nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MainMenu : MonoBehaviour
{

    public GameObject settingScreen;
    public GameObject infoScreen;
    public GameObject modeScreen;
    public SceneM sManager;

    /// <summary>
    /// Even ids from 2 open a screen or the settings, odd ids close them, and 4 quits; e.g. 5 opens
    /// mode select and 6 closes it.
    /// </summary>
    public void ButtonEvent(int eventId)
    {
        switch (eventId)
        {
            case 2: //Open settings
                StartCoroutine(SwitchSettings());
                break;
            case 3: //Close settings
                StartCoroutine(SwitchSettings(false));
                break;
            case 4: //Close game
                Application.Quit();
                break;
            case 5: //Open modes
                StartCoroutine(SwitchModeSelect());
                break;
            case 6: //Close modes
                StartCoroutine(SwitchModeSelect(false));
                break;
            case 7: //Open info
                StartCoroutine(SwitchInfo());
                break;
            case 8: //Close info
                StartCoroutine(SwitchInfo(false));
                break;
            default:
                break;
        }
    }

    IEnumerator SwitchInfo(bool enable = true)
    {
        if (enable)
        {
            // The screen is activated before its Animator is set, so the opening animation can
            // play on an active object.
            infoScreen.SetActive(true);
            Animator anim = infoScreen.GetComponent<Animator>();
            anim.SetBool("Open", true);
        }
        else
        {
            Animator anim = infoScreen.GetComponent<Animator>();
            anim.SetBool("Open", false);
            // The 0.2 s wait lets the close animation play before SetActive(false) hides the
            // screen.
            yield return new WaitForSeconds(0.2f);
            infoScreen.SetActive(false);
        }
        yield return null;
    }

    /// <summary>
    /// Same open and close pattern as SwitchInfo, for the settings screen.
    /// </summary>
    IEnumerator SwitchSettings(bool enable = true)
    {
        if (enable)
        {
            settingScreen.SetActive(true);
            Animator anim = settingScreen.GetComponent<Animator>();
            anim.SetBool("Open", true);
        }
        else
        {
            Animator anim = settingScreen.GetComponent<Animator>();
            anim.SetBool("Open", false);
            yield return new WaitForSeconds(0.2f);
            settingScreen.SetActive(false);
        }
        yield return null;
    }

    /// <summary>
    /// Same open and close pattern as SwitchInfo, for the mode-select screen.
    /// </summary>
    IEnumerator SwitchModeSelect(bool enable = true)
    {
        if (enable)
        {
            modeScreen.SetActive(true);
            Animator anim = modeScreen.GetComponent<Animator>();
            anim.SetBool("Open", true);
        }
        else
        {
            Animator anim = modeScreen.GetComponent<Animator>();
            anim.SetBool("Open", false);
            yield return new WaitForSeconds(0.2f);
            modeScreen.SetActive(false);
        }
        yield return null;
    }
}
