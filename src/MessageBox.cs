/*
 * Builds pop-up dialogs on the canvas tagged "SystemCanvas" from prefabs that a scene instance
 * stores in GlobalObjects during Awake. Callers create a dialog with new MessageBox(...), and the
 * constructors read the prefabs from GlobalObjects, so that Awake must have run first. The dialog
 * prefab's child 0 gets the title and child 1 the description, and every button destroys the
 * dialog when clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;

public class MessageBox : MonoBehaviour
{
    [SerializeField]
    GameObject msgBoxPrefab;
    [SerializeField]
    Button buttonPrefab;
    void Awake()
    {
        GlobalObjects.msgBoxPrefab = msgBoxPrefab;
        GlobalObjects.msgButtonPrefab = buttonPrefab;
    }
    public MessageBox(string title, string description, string[] buttons, UnityAction[] buttonActions=null, bool autoDestroy=true)
    {
        // With more than two labels it logs an error and returns before anything is spawned; an
        // empty array gives a dialog with no button to close it.
        if(buttons.Length > 2) {
            Debug.LogError("Invalid argument. Max button count is 2");
            return;
        } 

        //Spawn message box object and parent it to canvas
        msgBoxPrefab = GlobalObjects.msgBoxPrefab;
        buttonPrefab = GlobalObjects.msgButtonPrefab;
        GameObject msgBox = Object.Instantiate(msgBoxPrefab);
        msgBox.transform.SetParent(GameObject.FindWithTag("SystemCanvas").transform);
        msgBox.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;

        //Set title
        msgBox.transform.GetChild(0).GetComponent<TMP_Text>().text = title;
        //Set description
        msgBox.transform.GetChild(1).GetComponent<TMP_Text>().text = description;

        //Add buttons
        for(int i = 0; i < buttons.Length; i++)
        {
            Button button = Object.Instantiate(buttonPrefab);
            button.transform.SetParent(msgBox.transform);
            // Two buttons sit at x -80 and 80 and a single one is centred, all 45 units below the
            // dialog's anchor point.
            if(i == 0 && buttons.Length > 1)
            {
                button.GetComponent<RectTransform>().anchoredPosition = new Vector2(-80, -45);
            } else if (buttons.Length > 1)
            {
                button.GetComponent<RectTransform>().anchoredPosition = new Vector2(80, -45);
            } else
            {
                button.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -45);
            }

            //Set button text
            button.GetComponentInChildren<TMP_Text>().text = buttons[i];

            if (buttonActions != null)
            {
                // buttonActions is indexed like buttons, so when given it needs at least as many
                // entries; a null entry leaves that button with only the close action.
                if(buttonActions[i] != null) button.onClick.AddListener(buttonActions[i]); //Set button action
            }

            //Destroy on click
            UnityAction<GameObject> destroyAction = Object.Destroy;
            // Added after the caller's action, so that action runs first; the destroy itself is
            // deferred to the end of the frame.
            button.onClick.AddListener(() => { destroyAction(msgBox); });
        }
    }

    public MessageBox(string title, string description, string button = "ok")
    {
        //Spawn message box object and parent it to canvas
        msgBoxPrefab = GlobalObjects.msgBoxPrefab;
        buttonPrefab = GlobalObjects.msgButtonPrefab;
        GameObject msgBox = Object.Instantiate(msgBoxPrefab);
        msgBox.transform.SetParent(GameObject.FindWithTag("SystemCanvas").transform);
        msgBox.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;

        //Set title
        msgBox.transform.GetChild(0).GetComponent<TMP_Text>().text = title;
        //Set description
        msgBox.transform.GetChild(1).GetComponent<TMP_Text>().text = description;

        //Add buttons
        Button b = Object.Instantiate(buttonPrefab);
        b.transform.SetParent(msgBox.transform);

        //Set button text
        b.GetComponentInChildren<TMP_Text>().text = button;

        b.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -45);

        //Destroy on click
        UnityAction<GameObject> destroyAction = Object.Destroy;
        b.onClick.AddListener(() => { destroyAction(msgBox); });
    }
}
