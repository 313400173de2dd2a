/*
 * Shows the cursor in the menu scenes, turns on vsync, and loads scenes by name after the fade
 * object's out animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SceneM : MonoBehaviour
{
    public GameObject fade;

    void Start()
    {
        Scene scene = SceneManager.GetActiveScene();
        if (scene.name == "Menu" || scene.name == "Online Levels")
        {
            Cursor.visible = true;
        }

        QualitySettings.vSyncCount = 1;
    }

    public void LoadScene(string sceneName)
    {
        StartCoroutine(Load(sceneName));
    }

    IEnumerator Load(string sName)
    {
        Animator anim = fade.GetComponent<Animator>();
        anim.SetTrigger("out");
        // The 0.53 s wait lets the fade-out play before loading starts; the trigger is then reset
        // so it does not fire again.
        yield return new WaitForSeconds(0.53f);
        SceneManager.LoadSceneAsync(sName);
        anim.ResetTrigger("out");
    }
}
