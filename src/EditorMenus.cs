/*
 * Handles the editor menus. Escape captures a level thumbnail and opens the pause menu, F2 toggles
 * the tool panel, and CloseLevel saves through LevelDataStorer. Start makes sure the
 * Levels/Thumbnails folder under persistentDataPath exists before any capture writes to it.
 */
using UnityEngine;
using TMPro;
using System.IO;
using System.Collections;

public class EditorMenus : MonoBehaviour
{
	private void Start()
	{
		if (!Directory.Exists(Application.persistentDataPath + $"/Levels/Thumbnails"))
		{
			Directory.CreateDirectory(Application.persistentDataPath + $"/Levels/Thumbnails");
		}
	}

    /// <summary>
    /// Static, so keys are read only while a UI call has set it through SetEditorState.
    /// </summary>
    public static bool inEditor = false;
    float escapeTime;
    public SceneM sceneManager;
    public GameObject escMenu;
    public GameObject selectorMenu;
    public GameObject tools;
    public LevelDataStorer storer;

    public TMP_Text tText;

    private void Update()
    {
        if (inEditor == true)
        {
            
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // The capture and menu run only when the menu is hidden and no Selector Canvas is
                // active; otherwise Escape closes the menu and clears the time bypass.
                if(escMenu.activeInHierarchy == false && GameObject.Find("Selector Canvas") != true)
                {
					StartCoroutine(Screenshot());
                }
                else
                {
                    escMenu.SetActive(false);
                    EditorTester.bypassTime = false;
                }

               
            }
            if (Input.GetKeyDown(KeyCode.F2))
            {
                ChangeToolsVisibility();
            }
        }
    }

	/// <summary>
	/// Tools are hidden for one frame so they stay out of the thumbnail. They are restored after
	/// the capture frame ends, before the menu opens and the playtest stops.
	/// </summary>
	IEnumerator Screenshot()
	{
		tools.SetActive(false);
		yield return new WaitForEndOfFrame();
		TakeScreenshot();
		yield return new WaitForEndOfFrame();
		tools.SetActive(true);
		escMenu.SetActive(true);
		EditorTester.EndPlaytest();
		EditorTester.bypassTime = true;
	}

    void TakeScreenshot()
    {
        // The thumbnail is named after the selected level entry.
        string fullPath = Application.persistentDataPath + $"/Levels/Thumbnails/{storer.files[storer.selectedLevel]}.png";

        ScreenCapture.CaptureScreenshot(fullPath);
    }
    public void CloseLevel()
    {
        selectorMenu.SetActive(true);
        storer.SaveLevel(true);
    }

    public void SetTimeBypass(bool value)
    {
        EditorTester.bypassTime = value;
    }
    public void ChangeToolsVisibility()
    {
        if (tools.activeInHierarchy == true)
        {
            tText.text = "Show Tools";
            tools.SetActive(false);
        }
        else
        {
            tText.text = "Hide Tools";
            tools.SetActive(true);
        }
    }

    public void SetEditorState(bool open)
    {
        inEditor = open;
    }
}
